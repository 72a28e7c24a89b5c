using JalneTia.Common.Models;

namespace JalneTia;

/// <summary>
/// Holds an animation (AnimationSource names the bundled animation file) and its play state.
/// The animation engine is the platform's part: this view keeps the settings, starts playing
/// once it is on screen when AutoPlay is set, and plays again on PlayAnimation. With
/// RepeatMode Infinite it keeps playing until StopAnimation.
/// </summary>
public class AnimationComponent : ContentView
{
    public static readonly BindableProperty AnimationSourceProperty = BindableProperty.Create(nameof(AnimationSource), typeof(string), typeof(AnimationComponent));
    public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationComponent), false);
    public static readonly BindableProperty RepeatModeProperty = BindableProperty.Create(nameof(RepeatMode), typeof(AnimationRepeatMode), typeof(AnimationComponent), AnimationRepeatMode.Restart);
    public static readonly BindableProperty IsAnimationPlayingProperty = BindableProperty.Create(nameof(IsAnimationPlaying), typeof(bool), typeof(AnimationComponent), false);

    public string AnimationSource
    {
        get => (string)GetValue(AnimationSourceProperty);
        set => SetValue(AnimationSourceProperty, value);
    }

    public bool AutoPlay
    {
        get => (bool)GetValue(AutoPlayProperty);
        set => SetValue(AutoPlayProperty, value);
    }

    public AnimationRepeatMode RepeatMode
    {
        get => (AnimationRepeatMode)GetValue(RepeatModeProperty);
        set => SetValue(RepeatModeProperty, value);
    }

    public bool IsAnimationPlaying
    {
        get => (bool)GetValue(IsAnimationPlayingProperty);
        private set => SetValue(IsAnimationPlayingProperty, value);
    }

    public void PlayAnimation() => IsAnimationPlaying = !string.IsNullOrEmpty(AnimationSource);

    public void StopAnimation() => IsAnimationPlaying = false;

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        if (Handler != null && AutoPlay)
        {
            PlayAnimation();
        }
    }
}
