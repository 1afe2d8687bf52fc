/*
 * Moves a target Transform through a list of MovePoints and interpolates position, rotation and
 * scale, each switched on by its own flag. Awake picks the start point and sets lerp to 1, so the
 * first ManagedUpdate is already in the waiting phase. ManagedUpdate switches between two phases:
 * it advances lerp toward the current point, then counts that point's wait time. When the wait
 * ends, NextMovePoint picks the next index in Loop, PingPong or Random order and resets lerp and
 * the wait counter. previousMovePoint and currentMovePoint are the two ends of the segment being
 * travelled.
 */
using System;
using MS.Manager;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Movement
{
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.dudot8m0lmzw" )]
	public class AdvancedMovePattern : ManagedUpdateBehaviour
	{
		// =======================================================================
		public enum MoveType { Loop, PingPong, Random }

		// =======================================================================
		[Serializable, HideReferenceObjectPicker]
		public class MovePoint
		{
			private string Name
			{
				get
				{
					if ( this.point == null )
					{
						return "Move Point";
					}

					return this.point.name;
				}
			}
			
			public Transform point;

			/// <summary>
			/// Seconds spent travelling into this point from the previous one; lerp grows by
			/// deltaTime divided by this value.
			/// </summary>
			public float moveDuration = 1;

			/// <summary>
			/// Seconds to stay at this point after arriving, counted before moving on.
			/// </summary>
			public float waitTime;
		}

		// =======================================================================
		[SerializeField]
		private MoveType moveType;

		// -----------------------------------------------------------------------
		public bool rotate;

		// -----------------------------------------------------------------------
		public bool scale;

		// -----------------------------------------------------------------------
		[Tooltip( "If the target is empty this object will be used as target" )]
		[SerializeField]
		private Transform target;

		// -----------------------------------------------------------------------
		[SerializeField]
		private MovePoint[] movePoints;

		// -----------------------------------------------------------------------
		private float lerp;

		// -----------------------------------------------------------------------
		private MovePoint currentMovePoint;

		// -----------------------------------------------------------------------
		private float waitTimeElapsed;

		// -----------------------------------------------------------------------
		private bool pingPongMovingForward = true;

		// -----------------------------------------------------------------------
		private MovePoint previousMovePoint;

		// -----------------------------------------------------------------------
		private int currentMovePointIndex;

		// =======================================================================
		public bool move = true;

		// =======================================================================
		private void Awake()
		{
			// With no target assigned, the component moves its own transform.
			if ( this.target == null )
			{
				this.target = this.transform;
			}

			if ( this.moveType == MoveType.Random )
			{
				// Random.Range with int bounds excludes the upper bound, so the index is valid for
				// any non-empty array.
				this.currentMovePointIndex = UnityEngine.Random.Range( 0, this.movePoints.Length );
				this.currentMovePoint = this.movePoints[this.currentMovePointIndex];

				// In Random mode the target starts on the picked point, for each enabled channel,
				// instead of travelling there.
				if ( this.move )
				{
					this.target.transform.position = this.currentMovePoint.point.position;
				}

				if ( this.rotate )
				{
					this.target.transform.rotation = this.currentMovePoint.point.rotation;
				}

				if ( this.scale )
				{
					this.target.transform.localScale = this.currentMovePoint.point.localScale;
				}
			}

			// Both ends of the segment are the start point, so waiting begins in place. For Loop
			// and PingPong the start point is index 0, which is read without a check, so
			// movePoints needs at least one entry.
			this.previousMovePoint = this.movePoints[this.currentMovePointIndex];
			this.currentMovePoint = this.movePoints[this.currentMovePointIndex];
			// A lerp of 1 counts as arrived, so the first update waits out the start point's
			// waitTime.
			this.lerp = 1;
		}

		// -----------------------------------------------------------------------
		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			if ( this.lerp < 1 )
			{
				// Example: moveDuration 2 and deltaTime 0.02 add 0.01 per frame, so a segment
				// takes about 100 frames. lerp may pass 1 on the last step, but Vector3.Lerp and
				// Quaternion.Lerp clamp t, so the target ends exactly on the point.
				this.lerp += Time.deltaTime / this.currentMovePoint.moveDuration;

				if ( this.move )
				{
					// Each frame the value is rebuilt from the two stored points, so any outside
					// change to the target is overwritten while it moves.
					this.target.position = Vector3.Lerp( this.previousMovePoint.point.position, this.currentMovePoint.point.position, this.lerp );
				}

				if ( this.rotate )
				{
					this.target.rotation = Quaternion.Lerp( this.previousMovePoint.point.rotation, this.currentMovePoint.point.rotation, this.lerp );
				}

				if ( this.scale )
				{
					this.target.localScale = Vector3.Lerp( this.previousMovePoint.point.localScale, this.currentMovePoint.point.localScale, this.lerp );
				}
			}
			else
			{
				// Waiting
				if ( this.waitTimeElapsed >= this.currentMovePoint.waitTime )
				{
					// Done waiting, proceed to next movePoint
					this.NextMovePoint();
				}
				else
				{
					// Increment wait frame
					this.waitTimeElapsed += Time.deltaTime;
				}
			}
		}

		// -----------------------------------------------------------------------
		private void NextMovePoint()
		{
			// Store next move point in previous move point
			this.previousMovePoint = this.currentMovePoint;

			// Store next move point in current move point
			if ( this.moveType == MoveType.Loop )
			{
				// Pre-increment, then wrap: with 3 points, index 2 becomes 3 % 3 = 0.
				this.currentMovePointIndex = ++this.currentMovePointIndex % this.movePoints.Length;
			}
			else if ( this.moveType == MoveType.PingPong )
			{
				if ( this.pingPongMovingForward )
				{
					if ( this.currentMovePointIndex + 1 < this.movePoints.Length )
					{
						this.currentMovePointIndex++;
					}
					else
					{
						// Reaching the last index flips the direction and recurses once, so the
						// step taken in this call is the backward one: 3 points run 0, 1, 2, 1, 0,
						// 1.
						this.pingPongMovingForward = false;

						// With a single point both directions fail, so it stays on that point.
						if ( this.movePoints.Length > 1 )
						{
							this.NextMovePoint();

							// The recursive call has already set currentMovePoint and reset the
							// counters, so returning here stops them being set a second time.
							return;
						}
					}
				}
				else
				{
					if ( this.currentMovePointIndex - 1 >= 0 )
					{
						this.currentMovePointIndex--;
					}
					else
					{
						this.pingPongMovingForward = true;

						if ( this.movePoints.Length > 1 )
						{
							this.NextMovePoint();

							return;
						}
					}
				}
			}
			else if ( this.moveType == MoveType.Random )
			{
				// The same index can be drawn again, which gives a zero-length segment that only
				// waits again.
				this.currentMovePointIndex = UnityEngine.Random.Range( 0, this.movePoints.Length );
			}

			// Setting lerp to 0 starts travel on the next ManagedUpdate, and clearing
			// waitTimeElapsed makes the next point's wait start fresh.
			this.currentMovePoint = this.movePoints[this.currentMovePointIndex];

			// Reset lerp
			this.lerp = 0;

			// Reset wait frame
			this.waitTimeElapsed = 0;
		}
	}
}
