namespace Survival.Views.PrimitiveView.Models
{
    /// <summary>
    /// One line of an on-screen message: an icon on its background and a text.
    /// </summary>
    public class SplashSub
    {
        public readonly string Icon;
        public readonly string Text;
        public readonly string Background;

        public SplashSub(string icon, string text, string background)
        {
            Icon = icon;
            Text = text;
            Background = background;
        }
    }
}
