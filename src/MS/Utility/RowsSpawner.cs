/*
 * Fills a grid of prefab instances under this transform, rows by columns, either over time with a
 * coroutine or in one call. Spawn stops any running routine, clears existing children and starts
 * SpawnRoutine; SpawnImmediate clears and lays out the whole grid at once. Both use SpawnObject
 * and record each instance in spawnedObjects. The wait objects are built in Awake, so delay values
 * changed after Awake do not affect the waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MS.Utility
{
	public class RowsSpawner : MonoBehaviour
	{
		// =======================================================================
		[SerializeField]
		private bool spawnAtStart = true;

		// -----------------------------------------------------------------------
		[SerializeField]
		private int columns = 5;

		// -----------------------------------------------------------------------
		[SerializeField]
		private float horizontalDistance = 0.01f;

		// -----------------------------------------------------------------------
		[SerializeField]
		private int rows = 5;

		// -----------------------------------------------------------------------
		[SerializeField]
		private float verticalDistance = 0.01f;

		// -----------------------------------------------------------------------
		[SerializeField]
		private GameObject gameObjectPrefab;

		// -----------------------------------------------------------------------
		[SerializeField]
		private float inBetweenSpawnDelay;

		// -----------------------------------------------------------------------
		[SerializeField]
		private float initialSpawnDelay;

		// -----------------------------------------------------------------------
		private EventArgs eventArgs = new EventArgs();

		// -----------------------------------------------------------------------
		private WaitForSeconds wait_spawnDelay;

		// -----------------------------------------------------------------------
		private WaitForSeconds wait_initialSpawnDelay;

		// -----------------------------------------------------------------------
		public List<GameObject> spawnedObjects = new List<GameObject>();

		// =======================================================================
		// ReSharper disable once InconsistentNaming
		public class EventArgs : System.EventArgs
		{}

		// -----------------------------------------------------------------------
		// ReSharper disable once InconsistentNaming
		public delegate void EventHandler( object sender, EventArgs args );

		// =======================================================================
		private void Awake()
		{
			// These waits are cached once and reused on every yield, so the delays are read only
			// here.
			this.wait_spawnDelay = new WaitForSeconds( this.inBetweenSpawnDelay );
			this.wait_initialSpawnDelay = new WaitForSeconds( this.initialSpawnDelay );
		}

		// -----------------------------------------------------------------------
		private void Start()
		{
			if ( this.spawnAtStart )
			{
				this.Spawn();
			}
		}

		// -----------------------------------------------------------------------
		public void Spawn()
		{
			// Stop any currently running spawn routines
			this.StopAllCoroutines();

			// Clear any previous spawning.
			this.ClearObjects();

			// Spawn on a routine
			this.StartCoroutine( this.SpawnRoutine() );
		}

		// -----------------------------------------------------------------------
		public void SpawnImmediate()
		{
			// Clear any previous spawning.
			this.ClearObjects();

			// Positions start at the local origin. x steps by horizontalDistance per column and
			// resets for each row, while y steps by verticalDistance per row. Example: 5 columns
			// at 0.01 give x = 0, 0.01, 0.02, 0.03 and 0.04 on row y = 0, then the next row is at
			// y = 0.01.
			Vector3 initialPosition = Vector3.zero;
			Vector3 nextSpawnPosition = initialPosition;

			for ( int row = 0; row < this.rows; row++ )
			{
				for ( int column = 0; column < this.columns; column++ )
				{
					this.spawnedObjects.Add( this.SpawnObject( nextSpawnPosition ) );

					nextSpawnPosition.x += this.horizontalDistance;
				}

				nextSpawnPosition.x = initialPosition.x;

				nextSpawnPosition.y += this.verticalDistance;
			}

			Debug.Log( "Row/Column spawning completed." );
		}

		// -----------------------------------------------------------------------
		private IEnumerator SpawnRoutine()
		{
			Vector3 initialPosition = Vector3.zero;
			Vector3 nextSpawnPosition = initialPosition;

			// The initial delay runs before the first object is spawned.
			yield return this.wait_initialSpawnDelay;

			for ( int row = 0; row < this.rows; row++ )
			{
				for ( int column = 0; column < this.columns; column++ )
				{

					this.spawnedObjects.Add( this.SpawnObject( nextSpawnPosition ) );

					nextSpawnPosition.x += this.horizontalDistance;

					// A wait follows every object, the last one included, so completion is logged
					// one inBetweenSpawnDelay after the final spawn.
					yield return this.wait_spawnDelay;
				}

				nextSpawnPosition.x = initialPosition.x;

				nextSpawnPosition.y += this.verticalDistance;
			}

			Debug.Log( "Row/Column spawning completed." );
		}

		// -----------------------------------------------------------------------
		public void ClearObjects()
		{
			// Clear spawned objects.
			for ( int i = this.transform.childCount - 1; i >= 0; i-- )
			{
				// Every child is destroyed, including children not made by this spawner. Walking
				// from the last index down keeps the remaining indices valid, since
				// DestroyImmediate removes each child at once.
				DestroyImmediate( this.transform.GetChild( i ).gameObject );
			}

			this.spawnedObjects.Clear();
		}

		// -----------------------------------------------------------------------
		private GameObject SpawnObject( Vector3 position )
		{
			// Instantiate places the object at position in world space; SetParent with
			// worldPositionStays false then keeps those values as local ones, so the grid and its
			// rotation are laid out relative to this transform.
			GameObject spawn =  Instantiate( this.gameObjectPrefab, position, this.transform.localRotation );

			spawn.transform.SetParent( this.transform, false );

			return spawn;
		}
	}
}
