// Stand-in for FairyGUI (UI library). Not FairyGUI API: what the host and the tests use to find, click
// and list the UI tree under GRoot.inst.
using System.Linq;
using System.Text;

namespace FairyGUI
{
    public static class UITree
    {
        // Path of names from the root, e.g. "MainMenu/PubBtn"; "#3" is the child at index 3.
        // Nothing is made: null when a name is not there.
        public static GObject Find(string path)
        {
            Node n = GRoot.inst.n;
            foreach (var part in path.Split('/'))
            {
                n = n.children.FirstOrDefault(c => c.name == part)
                    ?? (part.StartsWith("#") && int.TryParse(part.Substring(1), out int i) && i >= 0 && i < n.children.Count ? n.children[i] : null);
                if (n == null) return null;
            }
            return n.obj;
        }

        // Visible and touchable, with its parents, under GRoot.inst.
        public static bool IsShown(GObject o, bool touch = false)
        {
            for (var n = o.n; n != GRoot.inst.n; n = n.parent)
                if (n == null || !n.shown || touch && !n.touchable || n.group != null && !n.group.visible) return false;
            return true;
        }

        // A click: false when the object is not there, hidden or untouchable; else its onClick listeners
        // and then its parents' are called (the event bubbles, as in FairyGUI). A listener that throws is
        // logged and the game goes on, as Unity does.
        public static bool Click(string path)
        {
            var o = Find(path);
            if (o == null || !IsShown(o, true)) return false;
            try { for (var n = o.n; n != null; n = n.parent) n.onClick?.Call(); }
            catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
            return true;
        }

        // The visible tree, one object a line, indented by depth:
        // name (or #index) <type> "text" icon=... ctrl=page(index) value=v/max grayed untouchable
        public static string Dump()
        {
            var sb = new StringBuilder();
            Dump(sb, GRoot.inst.n, -1);
            return sb.ToString();
        }

        static void Dump(StringBuilder sb, Node n, int depth)
        {
            if (!n.shown || n.group != null && !n.group.visible) return;
            if (depth >= 0)
                Line(sb.Append(' ', depth * 2).Append(n.name != "" ? n.name : "#" + n.parent.children.IndexOf(n)), n);
            foreach (var c in n.children) Dump(sb, c, depth + 1);
        }

        static void Line(StringBuilder sb, Node n)
        {
            sb.Append(" <").Append(n.obj.GetType().Name).Append('>');
            if (n.obj.shownText != null) sb.Append(" \"").Append(n.obj.shownText).Append('"');
            if (n.icon != null) sb.Append(" icon=").Append(n.icon);
            foreach (var c in n.controllers) sb.Append(' ').Append(c.name).Append('=').Append(c.selectedPage).Append('(').Append(c.selectedIndex).Append(')');
            if (n.obj is GProgressBar) sb.Append(" value=").Append(n.value).Append('/').Append(n.max);
            if (n.grayed) sb.Append(" grayed");
            if (!n.touchable) sb.Append(" untouchable");
            sb.AppendLine();
        }
    }
}
