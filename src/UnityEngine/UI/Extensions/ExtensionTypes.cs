/*
 * Shared enums, interfaces and a delegate for the UI extension components: search, gradient,
 * scroll, movement and color options, easing curves and tween hooks. The context interfaces expose
 * settings as Func delegates, so an implementer supplies a function that is called for the current
 * value rather than a stored number. IFancyGridViewContext joins the scroll rect and cell group
 * contexts, so a grid context must provide every member of all three. Interfaces and enums marked
 * internal are visible only inside this assembly.
 */
using System;

namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }

    public enum GradientMode
    {
        Global,
        Local
    }

    public interface IBoxSelectable
    {
        bool selected { get; set; }

        /// <summary>
        /// Kept as its own flag beside selected, and the interface does not tie the two together.
        /// </summary>
        bool preSelected { get; set; }

        Transform transform { get; }
    }

    public interface IFancyCellGroupContext
    {
        GameObject CellTemplate { get; set; }

        Func<int> GetGroupCount { get; set; }
    }

    public interface IFancyGridViewContext : IFancyScrollRectContext, IFancyCellGroupContext
    {
        Func<float> GetStartAxisSpacing { get; set; }

        Func<float> GetCellSize { get; set; }
    }

    public interface IFancyScrollRectContext
    {
        ScrollDirection ScrollDirection { get; set; }

        /// <summary>
        /// Returns a pair of floats computed on each call. The tuple's items are unnamed.
        /// </summary>
        Func<(float, float)> CalculateScrollSize { get; set; }
    }

    internal interface IScrollSnap
    {
        void ChangePage(int page);

        void SetLerp(bool value);

        int CurrentPage();

        void StartScreenChange();
    }

    public enum MovementDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum MovementType
    {
        Unrestricted,
        Elastic,
        Clamped
    }

    public enum NavigationMode
    {
        Auto,
        Manual
    }

    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    }

    public enum ScrollDirection
    {
        Vertical,
        Horizontal
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value
    }
}

namespace UnityEngine.UI.Extensions.EasingCore
{
    /// <summary>
    /// Linear comes first, then the In, Out and InOut groups. Each group lists the same ten curves
    /// in the same order, for 31 members in all.
    /// </summary>
    public enum Ease
    {
        Linear,
        InBack,
        InBounce,
        InCirc,
        InCubic,
        InElastic,
        InExpo,
        InQuad,
        InQuart,
        InQuint,
        InSine,
        OutBack,
        OutBounce,
        OutCirc,
        OutCubic,
        OutElastic,
        OutExpo,
        OutQuad,
        OutQuart,
        OutQuint,
        OutSine,
        InOutBack,
        InOutBounce,
        InOutCirc,
        InOutCubic,
        InOutElastic,
        InOutExpo,
        InOutQuad,
        InOutQuart,
        InOutQuint,
        InOutSine
    }

    /// <summary>
    /// Maps an input t to an eased output value.
    /// </summary>
    public delegate float EasingFunction(float t);
}

namespace UnityEngine.UI.Extensions.Examples.FancyScrollViewExample07
{
    /// <summary>
    /// Declared again in the Example08 namespace. The two are distinct types and do not convert to
    /// each other.
    /// </summary>
    internal enum Alignment
    {
        Upper,
        Middle,
        Lower
    }
}

namespace UnityEngine.UI.Extensions.Examples.FancyScrollViewExample08
{
    internal enum Alignment
    {
        Upper,
        Middle,
        Lower
    }
}

namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }

        float duration { get; }

        bool ValidTarget();

        void Finished();
    }
}
