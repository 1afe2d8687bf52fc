/*
 * Cycles a set of items through a show point. NextItem and PreviousItem pick a new current index,
 * snap some items into place and give each item a target transform; each managed update then
 * slides every item toward its target. The target array is allocated in Awake, before Start or
 * OnEnable call ResetPositions, and slideShow advances the carousel every slideShowDuration
 * seconds.
 */
using UnityEngine;
using MS.Manager;

namespace MS.UI
{
	[HelpURL("")]
	public class Carousel : ManagedUpdateBehaviour
	{
		public bool loop = true;
		[Tooltip("When this carousel is activated it will always start from the first element")]
		public bool restartFromFirst;
		[Tooltip("How much time it takes to move the new element in position")]
		public float carouselMoveSpeed = 500;
		public bool slideShow;
		public float slideShowDuration = 5;
		[SerializeField]
		Transform nextStartPoint;
		[SerializeField]
		Transform previousStartPoint;
		[SerializeField, Tooltip("The point where the current item will go to be show")]
		Transform showPoint;
		public Transform[] carouselItems;
		Transform[] carouselItemsTarget;
		int currentItemIndex;
		float timeElapsed;


		/// <summary>
		/// Pins the inherited update flags whenever inspector values change: per-frame update on
		/// with updateTime zero, late and fixed updates off.
		/// </summary>
		void OnValidate()
		{
			updateTime = 0;
			update = true;
			lateUpdate = false;
			fixedUpdate = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (restartFromFirst)
			{
				currentItemIndex = 0;
				ResetPositions();
			}
		}
		
		void Awake()
		{
			carouselItemsTarget = new Transform[carouselItems.Length];
		}

		void Start()
		{
			currentItemIndex = 0;
			ResetPositions();
		}
		
		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			if (slideShow)
			{
				timeElapsed += Time.deltaTime;
				if (timeElapsed >= slideShowDuration)
				{
					NextItem();
					timeElapsed = 0;
				}
			}

			// Position moves carouselMoveSpeed units per second, and rotation turns the same
			// number of degrees per second. With the default 500, an item 1000 units away arrives
			// in two seconds.
			for (int i = 0; i < carouselItems.Length; i++)
			{
				carouselItems[i].position = Vector3.MoveTowards(carouselItems[i].position, carouselItemsTarget[i].position, carouselMoveSpeed * Time.deltaTime);
				carouselItems[i].rotation = Quaternion.RotateTowards(carouselItems[i].rotation, carouselItemsTarget[i].rotation, carouselMoveSpeed * Time.deltaTime);
			}
		}
		
		public void NextItem()
		{
			int oldIndex = currentItemIndex;

			// With loop on, 3 items at index 2 wrap to (2 + 1) % 3 = 0. With loop off, the index
			// stays at 2.
			if (loop) currentItemIndex = (currentItemIndex + 1) % carouselItems.Length;
			else
			{
				currentItemIndex += 1;
				if (currentItemIndex >= carouselItems.Length)
					currentItemIndex = carouselItems.Length - 1;
			}

			// Items other than the outgoing and incoming ones are parked at previousStartPoint.
			// The outgoing item restarts from the show point and slides out toward nextStartPoint.
			for (int i = 0; i < carouselItems.Length; i++)
			{
				if (i == oldIndex || i == currentItemIndex) continue;

				carouselItems[i].position = previousStartPoint.position;
				carouselItems[i].rotation = previousStartPoint.rotation;
				carouselItemsTarget[i] = previousStartPoint;
			}

			carouselItems[oldIndex].position = showPoint.position;
			carouselItems[oldIndex].rotation = showPoint.rotation;
			carouselItemsTarget[oldIndex] = nextStartPoint;
			// The incoming item is not snapped here. It moves from wherever it was parked toward
			// the show point. Set last, so an index that did not change (loop off, at an end)
			// keeps the shown item at the show point.
			carouselItemsTarget[currentItemIndex] = showPoint;
		}
		
		/// <summary>
		/// Mirrors NextItem with the start points swapped. With loop on, index 0 of 3 items goes to
		/// 2; with loop off it stays at 0. The other items park at nextStartPoint, and the outgoing
		/// item slides to previousStartPoint.
		/// </summary>
		public void PreviousItem()
		{
			int oldIndex = currentItemIndex;

			if (loop)
			{
				currentItemIndex -= 1;
				if (currentItemIndex < 0)
					currentItemIndex = carouselItems.Length - 1;
			}
			else
			{
				currentItemIndex -= 1;
				if (currentItemIndex < 0)
					currentItemIndex = 0;
			}

			for (int i = 0; i < carouselItems.Length; i++)
			{
				if (i == oldIndex || i == currentItemIndex) continue;

				carouselItems[i].position = nextStartPoint.position;
				carouselItems[i].rotation = nextStartPoint.rotation;
				carouselItemsTarget[i] = nextStartPoint;
			}

			carouselItems[oldIndex].position = showPoint.position;
			carouselItems[oldIndex].rotation = showPoint.rotation;
			carouselItemsTarget[oldIndex] = previousStartPoint;
			carouselItemsTarget[currentItemIndex] = showPoint;
		}
		
		void ResetPositions()
		{
			for (int i = 0; i < carouselItems.Length; i++)
			{
				if (i == currentItemIndex) continue;

				carouselItems[i].position = nextStartPoint.position;
				carouselItems[i].rotation = nextStartPoint.rotation;
				carouselItemsTarget[i] = nextStartPoint;
			}

			carouselItems[currentItemIndex].position = showPoint.position;
			carouselItems[currentItemIndex].rotation = showPoint.rotation;
			carouselItemsTarget[currentItemIndex] = showPoint;
		}
	}
}
