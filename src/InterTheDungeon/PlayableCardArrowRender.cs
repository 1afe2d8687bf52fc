/*
 * Draws a Bezier arrow while a playable card is dragged, and tints it by what lies under the
 * pointer. Drag begin shows the renderers and sets IsClicked. Each managed update then pins the
 * curve's end point to this object, each drag event raycasts the UI to pick a color, and drag end
 * hides the arrow. Once the card reports IsUsed, the arrow is hidden and the component disables
 * itself.
 */
namespace InterTheDungeon
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using UnityEngine.UI.Extensions;
	using System.Collections.Generic;
	using MS.Manager;
	using MS.BezierCurve;
	using Sirenix.Utilities;

	[HelpURL("")]
	public class PlayableCardArrowRender : ManagedUpdateBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		PlayableCard _playableCard;
		public PlayableCard PlayableCard
		{
			get
			{
				if (_playableCard == null)
				{
					_playableCard = GetComponent<PlayableCard>();
				}
				return _playableCard;
			}
			private set
			{
				_playableCard = value;
			}
		}
		BezierCurve _bezierCurve;
		/// <summary>
		/// The curve is found on this object or a parent. The renderer below is looked up on the
		/// same object as the curve, so both stay null when no curve exists.
		/// </summary>
		BezierCurve BezierCurve
		{
			get
			{
				if (_bezierCurve == null)
				{
					_bezierCurve = GetComponentInParent<BezierCurve>();
				}
				return _bezierCurve;
			}
			set
			{
				_bezierCurve = value;
			}
		}

		BezierCurveRenderer _bezierCurveRenderer;
		BezierCurveRenderer BezierCurveRenderer
		{
			get
			{
				if (BezierCurve != null && _bezierCurveRenderer == null)
				{
					_bezierCurveRenderer = BezierCurve.GetComponent<BezierCurveRenderer>();
				}
				return _bezierCurveRenderer;
			}
			set
			{
				_bezierCurveRenderer = value;
			}
		}
		public bool IsClicked { get; private set; }

		[SerializeField]
		HoveringColor[] hoveringColors;
		/// <summary>
		/// Built in Awake from hoveringColors and keyed by tag name. If two entries share a tag,
		/// the later color is kept.
		/// </summary>
		Dictionary<string, Color> hoveringTagColors = new Dictionary<string, Color>();

		EventSystem _eventSystem;
		EventSystem EventSystem
		{
			get
			{
				if(_eventSystem == null)
				{
					_eventSystem = EventSystem.current;
				}
				return _eventSystem;
			}
			set
			{
				_eventSystem = value;
			}
		}
		/// <summary>
		/// Holds one Image per curve render object, taken from that object or its children. It
		/// stays null when no renderer is found, and then ChangeColor does nothing.
		/// </summary>
		Image[] arrowImages;

		void Awake()
		{
			foreach (var hoveringColor in hoveringColors)
			{
				hoveringTagColors[hoveringColor.tag.tag] = hoveringColor.color;
			}

			if(BezierCurveRenderer != null)
			{
				arrowImages = new Image[BezierCurveRenderer.bezierRenderObjects.Length];
				for (int i = 0; i < arrowImages.Length; i++)
				{
					arrowImages[i] = BezierCurveRenderer.bezierRenderObjects[i].transform.GetComponentInChildren<Image>();
				}
			}
		}

		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			if (PlayableCard.IsUsed)
			{
				BezierCurveRenderer?.ToggleRenderers(false);
				enabled = false;
				return;
			}

			if (IsClicked && BezierCurve != null)
			{
				BezierCurve.endPoint.position = this.transform.position;
			}   
		}

		/// <summary>
		/// Reused for every drag event so raycasting does not allocate a new list each time.
		/// </summary>
		List<RaycastResult> raycastResults = new List<RaycastResult>();

		public void OnEndDrag(PointerEventData eventData)
		{
			if (BezierCurveRenderer == null) return;

			BezierCurveRenderer.ToggleRenderers(false);
			IsClicked = false;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (BezierCurveRenderer == null || PlayableCard.IsUsed)
			{
				return;
			}
			
			BezierCurveRenderer.ToggleRenderers(true);
			IsClicked = true;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (BezierCurveRenderer == null || PlayableCard.IsUsed)
			{
				return;
			}
			
			// Hits are checked in list order. A ReorderableList takes the color of its tag, any
			// other object counts only when its tag has an entry, and with no match the arrow
			// turns white.
			EventSystem.RaycastAll(eventData, raycastResults);
			for (int i = 0; i < raycastResults.Count; i++)
			{
				var reorderList = raycastResults[i].gameObject.GetComponent<ReorderableList>();
				if (reorderList != null)
				{
					ChangeColor(hoveringTagColors[reorderList.tag]);
					return;
				}
				else
				{
					if(hoveringTagColors.ContainsKey(raycastResults[i].gameObject.tag))
					{
						ChangeColor(hoveringTagColors[raycastResults[i].gameObject.tag]);
						return;
					}
				}
			}
			ChangeColor(Color.white);
		}

		public void ChangeColor(Color color)
		{
			if(arrowImages.IsNullOrEmpty())
			{
				return;
			}
			for (int i = 0; i < arrowImages.Length; i++)
			{
				arrowImages[i].color = color;
			}
		}

		[System.Serializable]
		public class HoveringColor
		{
			public MS.TagPicker tag;
			public Color color;
		}
	}
}
