using TMPro;
using UnityEngine;

/// <summary>
/// The roll of one die prefab: it tumbles from AnimateAndSetDiceValue until CompleteAnimation,
/// then rests upright showing the rolled face.
/// </summary>
public class DiceAnimation : MonoBehaviour
{
    [SerializeField]
    private TMP_Text faceText;
    [SerializeField]
    private float tumbleDegreesPerSecond = 720f;

    bool isRolling;

    public void AnimateAndSetDiceValue(int value)
    {
        faceText.text = value.ToString();
        isRolling = true;
    }

    void Update()
    {
        if (isRolling)
        {
            transform.Rotate(new Vector3(0, 0, tumbleDegreesPerSecond * Time.deltaTime));
        }
    }

    public void CompleteAnimation()
    {
        isRolling = false;
        transform.localRotation = Quaternion.identity;
    }
}
