/*
 * Declares a behavior for visual elements that adds no overrides or members.
 */
using Microsoft.Maui.Controls;

namespace JalneTia;

public class SpanDecorationBehavior : Behavior<VisualElement>
{
}
