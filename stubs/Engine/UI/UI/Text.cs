// Stand-in for Unity's UI Text: keeps the string and its settings; measures with the TextGenerator stand-in; draws nothing.
using System.Runtime.CompilerServices;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private Font m_Font;

        // Kept outside the component so that a clone gets generators of its own.
        private static readonly ConditionalWeakTable<Text, TextGenerator> s_TextCache = new ConditionalWeakTable<Text, TextGenerator>();
        private static readonly ConditionalWeakTable<Text, TextGenerator> s_TextCacheForLayout = new ConditionalWeakTable<Text, TextGenerator>();

        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool alignByGeometry;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        // A Text made in the editor starts with the built-in Arial font, so a new one has it too.
        public Font font
        {
            get
            {
                if (m_Font == null)
                {
                    m_Font = new Font();
                    m_Font.name = "Arial";
                }
                return m_Font;
            }
            set { m_Font = value; }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return s_TextCache.GetValue(this, t => new TextGenerator()); }
        }

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return s_TextCacheForLayout.GetValue(this, t => new TextGenerator()); }
        }

        public override Texture mainTexture
        {
            // Null here. Unity returns the texture of the font's material.
            get { return null; }
        }

        public float pixelsPerUnit
        {
            // Fixed at 1. Unity's value follows the canvas scale factor for a dynamic font.
            get { return 1f; }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.font = font;
            settings.fontSize = fontSize;
            settings.fontStyle = fontStyle;
            settings.textAnchor = alignment;
            settings.alignByGeometry = alignByGeometry;
            settings.lineSpacing = lineSpacing;
            settings.richText = supportRichText;
            settings.color = color;
            settings.scaleFactor = 1f;
            settings.resizeTextForBestFit = resizeTextForBestFit;
            settings.resizeTextMinSize = resizeTextMinSize;
            settings.resizeTextMaxSize = resizeTextMaxSize;
            settings.horizontalOverflow = horizontalOverflow;
            settings.verticalOverflow = verticalOverflow;
            settings.updateBounds = false;
            settings.generateOutOfBounds = true;
            settings.pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f);
            return settings;
        }

        public virtual float preferredWidth
        {
            get { return TextGenerator.PreferredWidth(text, TextGenerator.CharWidth(GetGenerationSettings(Vector2.zero))); }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                return cachedTextGeneratorForLayout.GetPreferredHeight(text, GetGenerationSettings(new Vector2(width, 0f)));
            }
        }

        public virtual float minWidth
        {
            get { return 0f; }
        }

        public virtual float minHeight
        {
            get { return 0f; }
        }

        public virtual float flexibleWidth
        {
            get { return -1f; }
        }

        public virtual float flexibleHeight
        {
            get { return -1f; }
        }

        public override string ToString()
        {
            return name + " (UnityEngine.UI.Text)";
        }
    }
}
