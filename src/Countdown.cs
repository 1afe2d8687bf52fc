/*
 * Turns a text label into a countdown: a coroutine subtracts frame time from CurrentTimerValue
 * each frame, redraws the label and raises start, threshold and end events. Starting stops every
 * coroutine on this component first, so one countdown runs at a time, and AddTime and SetTime
 * change the value the running loop reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class Countdown : MonoBehaviour
{
    public delegate void Event();
    public event Event OnCountdownStart;
    public event Event OnCountdownEnd;
    public event Event OnTimeRunningOutThreesholdReached;

    public bool hideStoppedCountdown = true;
    public bool showClockTime;
    public bool hideHours;
    public bool hideMinutes;
    public bool playOnAwake;
    public float timeRunningOutThreeshold = 3;
    [Tooltip("The countdown will use realtime, so it will keep going even when timescale is at 0")]
    public bool realtimeCountdown = true;
    public float startTimer;
    [Tooltip(" A message to display at the end of the countdown")]
    public string endMessage = string.Empty;
    [SerializeField] private MS.Utility.FxPlayer timeRunningOutFx;
    [SerializeField] private MS.Utility.FxPlayer countdownFinishFx;

    public float CurrentTimerValue { get; private set; }
    public bool IsRunning { get; private set; }

    string initialText;
    TMP_Text _text;
    WaitForSeconds wait_1_second = new WaitForSeconds(1);

    void Awake()
    {
        _text = GetComponent<TMP_Text>();
        initialText = _text.text;
        // Seeds the shown value so UpdateText in OnEnable displays startTimer before any countdown
        // starts.
        this.CurrentTimerValue = startTimer;
    }
    void OnEnable()
    {
        _text.text = initialText;

        if (hideStoppedCountdown) ShowCountdown(false);

        if (playOnAwake) StartCountdown(startTimer);

        UpdateText();
    }
    void OnDisable()
    {
        StopCountdown();
    }
    public void AddTime(float amount)
    {
        // Ignored while the object is inactive in the hierarchy; otherwise a running countdown
        // continues from the new value, e.g. 4.2 plus 5 keeps counting from 9.2.
        if (!this.gameObject.activeInHierarchy)
        { return; }

        CurrentTimerValue += amount;
        UpdateText();
    }
    public void SetTime(float time)
    {
        startTimer = time;
        this.CurrentTimerValue = time;
        UpdateText();
    }
    public void StartCountdown(float timer)
    {
        StopCountdown();
        ShowCountdown(true);

        UpdateText();

        // Unity runs the coroutine at once up to its first yield, so IsRunning, OnCountdownStart
        // and the first redraw with the new value happen before this method returns.
        StartCoroutine(DecreaseCountdown(timer));
    }
    public void StopCountdown()
    {
        StopAllCoroutines();

        if (hideStoppedCountdown) ShowCountdown(false);

        IsRunning = false;
    }
    public void ShowCountdown(bool show)
    {
        _text.enabled = show;
    }
    IEnumerator DecreaseCountdown(float timer)
    {
        IsRunning = true;
        OnCountdownStart?.Invoke();

        // Local copy lowered by one each time it is reached: with a threshold of 3 the event fires
        // once the value is at or below 3, then 2, then 1, at most one step per frame, and never
        // at 0 because the loop stops there.
        float outOfTime = timeRunningOutThreeshold;

        this.CurrentTimerValue = timer;
        while (CurrentTimerValue > 0)
        {
            UpdateText();
            //when countdown hit three, play ticking fx
            if (CurrentTimerValue <= outOfTime)
            {
                outOfTime--;
                timeRunningOutFx.Play();

                OnTimeRunningOutThreesholdReached?.Invoke();
            }

            if (realtimeCountdown)
                CurrentTimerValue -= Time.unscaledDeltaTime;
            else CurrentTimerValue -= Time.deltaTime;

            yield return null;
        }

        countdownFinishFx.Play();
        _text.text = endMessage;
        // The end message replaces the digits, and IsRunning is still true while end handlers run.
        OnCountdownEnd?.Invoke();
        IsRunning = false;
    }
    void UpdateText()
    {
        if (showClockTime)
        {
            System.TimeSpan t = System.TimeSpan.FromSeconds(CurrentTimerValue);
            string format = @"hh\:mm\:ss";
            if (hideHours) format = @"mm\:ss";
            // Checked last, so it overrides hideHours; 75.4 seconds shows 00:01:15, 01:15 or 15
            // with the fraction dropped, whereas the plain branch rounds, so 2.9 shows 3.
            if (hideMinutes) format = @"ss";
            _text.text = t.ToString(format);
        }
        else
        {
            _text.text = Mathf.RoundToInt(CurrentTimerValue).ToString();
        }
    }
}
