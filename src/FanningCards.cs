/*
 * Each frame, moves this object's children tagged Card into a fan. The first slot sits at this
 * transform, shifted back by half the card count times the before-middle spacing and moved by an
 * offset chosen by parity. Each later slot steps by the before-middle or past-middle spacing and
 * extra rotation. Spacing is scaled by screen width, and rotation is not. A card whose
 * ButtonEvents reports it clicked, dragged or jumping stays where it is but still takes its slot,
 * so the other cards keep their places.
 */
using MS.BezierCurve;
using UnityEngine;

[HelpURL("")]
public class FanningCards : MonoBehaviour
{
    /// <summary>
    /// Used both as units per second for MoveTowards and as degrees per second for RotateTowards.
    /// </summary>
    public float cardMoveSpeed = 5f;
    /// <summary>
    /// Spacing factor applied to Screen.width; for example, 1920 px × 0.01 gives 19.2 times each
    /// spacing vector per step.
    /// </summary>
    public float screenSizeMultipler = 0.01f;
    public Vector3 evenoffset;
    public Vector3 oddoffset;

    public Vector3 oddBeforeMidcardsSpacing;
    public Vector3 oddBeforeMidextraRotation;
    public Vector3 oddPastMidCardsSpacing;
    public Vector3 oddPastMidExtraRotation;


    public Vector3 evenBeforeMidcardsSpacing;
    public Vector3 evenBeforeMidextraRotation;
    public Vector3 evenPastMidCardsSpacing;
    public Vector3 evenPastMidExtraRotation;


    private BezierCurve _bezierCurve;
    private BezierCurve BezierCurve
    {
        get
        {
            if (_bezierCurve == null)
            {
                _bezierCurve = GetComponent<BezierCurve>();
            }

            return _bezierCurve;
        }
        set
        {
            _bezierCurve = value;
        }
    }

    private void Update()
    {
        SetCardsPositionsAndRotations();
    }

    /// <summary>
    /// ContextMenu lets this layout step also be run from the component's inspector menu.
    /// </summary>
    [ContextMenu("Set Cards Positions and Rotations")]
    private void SetCardsPositionsAndRotations()
    {
        int numCards = transform.childCount;
        // Even and odd counts use separate spacing, rotation and offset sets.
        bool even = numCards % 2 == 0;
        float multiplerChange = (Screen.width * screenSizeMultipler);

        Vector3 newPosition = transform.position;
        Vector3 newRotation = transform.eulerAngles;
        // Example with 5 cards: half is 2, so the first slot sits two before-middle steps back
        // plus oddoffset. Indexes 0 and 1 step by the before-middle spacing, index 2 lands on the
        // centre plus oddoffset, and indexes 3 and 4 follow at past-middle steps.
        int half = numCards / 2;

        Vector3 slotPosition = newPosition + (-oddBeforeMidcardsSpacing) * multiplerChange * half;
        Vector3 slotRotation = newRotation + (-oddBeforeMidextraRotation) * half;

        if (even)
        {
            slotPosition = newPosition + (-evenBeforeMidcardsSpacing) * multiplerChange * half + evenoffset;
            slotRotation = newRotation + (-evenBeforeMidextraRotation) * half;
        }
        else
        {
            slotPosition = newPosition + (-oddBeforeMidcardsSpacing) * multiplerChange * half + oddoffset;
            slotRotation = newRotation + (-oddBeforeMidextraRotation) * half;
        }

        for (int i = 0; i < numCards; i++)
        {
            Transform child = transform.GetChild(i);
            // Other children still count in numCards and half but take no slot, because the step
            // below is skipped for them.
            if (child.tag != "Card")
            {
                continue;
            }

            ButtonEvents be = child.GetComponent<ButtonEvents>();

            if (be != null)
            {
                // A held or animating card is not moved, but the slot still advances past it.
                if (!be.IsClicked && !be.IsDragged && !be.IsPlayingJumpAnimation)
                {
                    child.position = Vector3.MoveTowards(child.position, slotPosition, cardMoveSpeed * Time.deltaTime);
                    child.rotation = Quaternion.RotateTowards(child.rotation, Quaternion.Euler(slotRotation), cardMoveSpeed * Time.deltaTime);
                }
            }
            else
            {
                child.position = Vector3.MoveTowards(child.position, slotPosition, cardMoveSpeed * Time.deltaTime);
                child.rotation = Quaternion.RotateTowards(child.rotation, Quaternion.Euler(slotRotation), cardMoveSpeed * Time.deltaTime);
            }


            if (even)
            {
                if (i < half)
                {
                    //Before midpoint
                    slotPosition += evenBeforeMidcardsSpacing * multiplerChange;
                    slotRotation += evenBeforeMidextraRotation;
                }
                else
                {
                    //After midpoint
                    slotPosition += evenPastMidCardsSpacing * multiplerChange;
                    slotRotation += evenPastMidExtraRotation;
                }
            }
            else
            {
                if (i < half)
                {
                    //Before midpoint
                    slotPosition += oddBeforeMidcardsSpacing * multiplerChange;
                    slotRotation += oddBeforeMidextraRotation;
                }
                else
                {
                    //After midpoint
                    slotPosition += oddPastMidCardsSpacing * multiplerChange;
                    slotRotation += oddPastMidExtraRotation;
                }
            }
        }
    }
}
