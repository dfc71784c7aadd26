/*
 * One element tinted by the mouse-over highlight, kept with the style attribute it had before.
 */
using Gecko;

namespace geckoFXbrowser
{
    public class mouseOverelement
    {
        public GeckoElement element;
        public string style;

        public mouseOverelement(GeckoElement element, string style)
        {
            this.element = element;
            this.style = style;
        }
    }
}
