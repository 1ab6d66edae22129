// Stand-in for Unity's text enums and TextGenerator: lines are found from line breaks and a plain width of half the font size per character; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitation of Unity's text enums and TextGenerator. Populate fills the same two reused lists,
    /// one line entry per start that LineStarts finds, and one character entry per character plus a
    /// final cursor entry. The preferred width and height are derived from the same fixed character
    /// width, without font glyph metrics, so no real font is needed.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public sealed class TextGenerator
    {
        private readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        private readonly List<UICharInfo> m_Characters = new List<UICharInfo>();

        public TextGenerator()
        {
        }

        public TextGenerator(int initialCapacity)
        {
        }

        // The same list object on every read, as Unity's, so `lines as List<UILineInfo>` works.
        public IList<UILineInfo> lines
        {
            get { return m_Lines; }
        }

        public IList<UICharInfo> characters
        {
            get { return m_Characters; }
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Lines.Clear();
            m_Characters.Clear();
            if (str == null)
            {
                str = string.Empty;
            }
            float charWidth = CharWidth(settings);
            int lineHeight = Mathf.Max(1, settings.fontSize);
            float maxWidth = settings.horizontalOverflow == HorizontalWrapMode.Wrap ? settings.generationExtents.x : 0f;
            foreach (int start in LineStarts(str, charWidth, maxWidth))
            {
                UILineInfo line = new UILineInfo();
                line.startCharIdx = start;
                line.height = lineHeight;
                line.topY = -m_Lines.Count * lineHeight * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
                m_Lines.Add(line);
            }
            float x = 0f;
            float y = 0f;
            for (int i = 0; i < str.Length; i++)
            {
                UICharInfo info = new UICharInfo();
                info.cursorPos = new Vector2(x, y);
                info.charWidth = str[i] == '\n' ? 0f : charWidth;
                m_Characters.Add(info);
                if (str[i] == '\n')
                {
                    x = 0f;
                    y -= lineHeight;
                }
                else
                {
                    x += charWidth;
                }
            }
            UICharInfo end = new UICharInfo();
            end.cursorPos = new Vector2(x, y);
            m_Characters.Add(end);
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return PreferredWidth(str, CharWidth(settings));
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return m_Lines.Count * Mathf.Max(1, settings.fontSize) * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
        }

        internal static float CharWidth(TextGenerationSettings settings)
        {
            float scale = settings.scaleFactor <= 0f ? 1f : settings.scaleFactor;
            // Every character gets this width whatever the font, style or glyph, unlike Unity,
            // which uses the font's glyph advances. For example, fontSize 20 with scaleFactor 1
            // gives 10 per character.
            return settings.fontSize * 0.5f * scale;
        }

        internal static float PreferredWidth(string str, float charWidth)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0f;
            }
            int longest = 0;
            foreach (string line in str.Split('\n'))
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return longest * charWidth;
        }

        // A line starts the text, follows each line break, and, when maxWidth is set, follows the
        // last space that still fits (or breaks a word that is wider than the line).
        internal static List<int> LineStarts(string str, float charWidth, float maxWidth)
        {
            List<int> starts = new List<int>();
            starts.Add(0);
            int lineStart = 0;
            int lastSpace = -1;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '\n')
                {
                    lineStart = i + 1;
                    lastSpace = -1;
                    if (lineStart < str.Length)
                    {
                        starts.Add(lineStart);
                    }
                    continue;
                }
                if (c == ' ')
                {
                    lastSpace = i;
                    continue;
                }
                if (maxWidth > 0f && charWidth > 0f && (i - lineStart + 1) * charWidth > maxWidth && i > lineStart)
                {
                    lineStart = lastSpace >= lineStart ? lastSpace + 1 : i;
                    lastSpace = -1;
                    starts.Add(lineStart);
                }
            }
            return starts;
        }
    }
}
