// Stand-in for TextMesh Pro's text components (no Unity here): text and colour, <link> tags read from the text, and a plain character grid to find a link under a point.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string id;
        internal int first, length; // visible characters (tags stripped) that the link covers

        public string GetLinkID() { return id; }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;

        // Made from the text on every read.
        public TMP_TextInfo textInfo
        {
            get
            {
                List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
                Visible(links);
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }

        // The text with its <tags> stripped; fills links from <link="id">..</link> or <link=id>..</link>.
        internal string Visible(List<TMP_LinkInfo> links)
        {
            StringBuilder shown = new StringBuilder();
            string t = text ?? "";
            TMP_LinkInfo open = new TMP_LinkInfo();
            for (int i = 0; i < t.Length; i++)
            {
                int close = t[i] == '<' ? t.IndexOf('>', i) : -1;
                string tag = close > i ? t.Substring(i + 1, close - i - 1) : null;
                if (tag == null || tag.IndexOfAny(new[] { '<', '\n' }) >= 0) { shown.Append(t[i]); continue; }
                if (tag.StartsWith("link="))
                {
                    open.id = tag.Substring(5).Trim('"', '\'');
                    open.first = shown.Length;
                }
                else if (tag == "/link" && open.id != null)
                {
                    open.length = shown.Length - open.first;
                    links.Add(open);
                    open = new TMP_LinkInfo();
                }
                i = close;
            }
            return shown.ToString();
        }

        // The plain layout: transform.position is the top-left corner in screen pixels, each visible
        // character is 10 px wide, each line ('\n') 20 px tall, going down.
        internal Vector3 CharCentre(string shown, int index)
        {
            int lineStart = index == 0 ? 0 : shown.LastIndexOf('\n', index - 1) + 1;
            int line = 0;
            for (int i = 0; i < lineStart; i++) if (shown[i] == '\n') line++;
            return transform.position + new Vector3((index - lineStart) * 10 + 5, -(line * 20 + 10), 0);
        }

        // For the start: the screen point at the centre of the link's first character.
        public Vector3 LinkScreenPosition(string id)
        {
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            string shown = Visible(links);
            foreach (TMP_LinkInfo l in links)
                if (l.id == id) return CharCentre(shown, l.first);
            throw new System.ArgumentException("no link \"" + id + "\" in " + name);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // The index in textInfo.linkInfo of the link whose character lies under position, or -1.
        // Overlay layout only: the camera is not used.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            string shown = text.Visible(links);
            for (int i = 0; i < links.Count; i++)
                for (int c = links[i].first; c < links[i].first + links[i].length; c++)
                {
                    Vector3 centre = text.CharCentre(shown, c);
                    if (shown[c] != '\n' && position.x >= centre.x - 5 && position.x < centre.x + 5
                        && position.y > centre.y - 10 && position.y <= centre.y + 10) return i;
                }
            return -1;
        }
    }
}
