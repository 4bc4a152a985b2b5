// Stand-in for the Infragistics WinForms controls (commercial, no package is served): just the
// types and members TrayAlert's Form1 uses, on top of the plain WinForms controls. Settings that
// change nothing on screen here are only kept.
using System.Drawing;

namespace Infragistics.Win
{
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
    public enum DefaultableBoolean { Default, True, False }
    public enum GradientStyle { Default, None, Vertical }
    public enum HeaderStyle { Default, WindowsXPCommand }
    public enum ImageBackgroundStyle { Default, Stretched, PartiallyStretched }
    public enum UIElementBorderStyle { Default, None }
    public enum UIElementButtonStyle { Default, Flat }

    public class FontData
    {
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
        public string BoldAsString { get; set; }
    }

    public class ImageBackgroundStretchMargins
    {
        /// <summary>
        /// This stub drops the four margins; the real class keeps them for stretching the
        /// background image.
        /// </summary>
        public ImageBackgroundStretchMargins(int left, int top, int right, int bottom) { }
    }

    public class Appearance
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public FontData FontData { get; } = new FontData();
        public Color ForeColor { get; set; }
        public Image ImageBackground { get; set; }
        public Alpha ImageBackgroundAlpha { get; set; }
        public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }
        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
        public string TextHAlignAsString { get; set; }
        public string TextVAlignAsString { get; set; }
        public Alpha ThemedElementAlpha { get; set; }

        /// <summary>
        /// The text alignment the H and V strings ("Left"/"Center"/"Right", "Top"/"Middle"/"Bottom") name.
        /// </summary>
        public ContentAlignment TextAlign
        {
            get
            {
                int h = TextHAlignAsString == "Center" ? 1 : TextHAlignAsString == "Right" ? 2 : 0;
                int v = TextVAlignAsString == "Middle" ? 1 : TextVAlignAsString == "Bottom" ? 2 : 0;
                return (ContentAlignment)(1 << (v * 4 + h));
            }
        }
    }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollBarLook
    {
        public Appearance Appearance { get; set; }
        public Appearance AppearanceHorizontal { get; set; }
        public Appearance AppearanceVertical { get; set; }
        public Appearance TrackAppearanceHorizontal { get; set; }
        public Appearance TrackAppearanceVertical { get; set; }
    }
}
