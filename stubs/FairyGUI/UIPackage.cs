// Stand-in for FairyGUI (UI library): UI packages read from plain view files; no drawing.
//
// View file format. UIPackage.AddPackage("ui/x") reads Resources.Load("ui/x") as a TextAsset,
// i.e. Assets/Resources/ui/x.json; the package's name is "x". The file is JSON:
// {
//   "components": {
//     "Comp": {                                   // name given to UIPackage.CreateObject("x", "Comp")
//       "controllers": [ { "name": "c1", "pages": ["page0", "page1"], "selected": 0 } ],
//       "transitions": ["t0", "openAct"],          // GetTransition gives null for others, as FairyGUI does;
//                                                 // {"name": "open", "visible": true}: one that shows (true, as it
//                                                 // starts) or hides (false, as it ends) its component
//       "children": [ CHILD, ... ]                // in child order (GetChildAt / numChildren)
//     }
//   }
// }
// CHILD = {
//   "name": "PubBtn",
//   "type": "component" (default) | "button" | "text" | "list" | "group" | "graph" | "loader" | "image" | "progress",
//   "component": "Other" or "pkg/Other",        // optional: built from that component (children, controllers)
//   "text": "...", "icon": "...",                // optional; a loader's icon is its url
//   "visible": true, "grayed": false, "touchable": true,   // optional, these are the defaults
//   "value": 0, "max": 100,                      // optional, progress bars
//   "fillAmount": 1,                             // optional, images
//   "x": 0, "y": 0, "width": 0, "height": 0,     // optional
//   "group": "groupName",                        // optional: member of the group sibling of that name
//   "gear": { "controller": "c1", "pages": [1, 2] },   // optional display gear: shown only on these pages
//                                                 // (indexes) of that controller of its component
//   "controllers": [ ... ], "transitions": [ ... ],   // optional, as above (added to a template's ones)
//   "children": [ CHILD, ... ],                  // optional, for component/button/progress (after a template's ones)
//   "items": [ CHILD, ... ]                      // optional, a list's items (its children); names may be left out
// }
// Everything else is made when the code asks: a child that GetChild does not find is made blank with
// that name (and becomes the type that the first asCom/asButton/asTextField/... asks for), and so is a
// controller that GetController does not find (its pages grow to any selectedIndex set). A component
// that the file does not hold is made blank, and a package without a view file is empty.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace FairyGUI
{
    public class UIPackage
    {
        static readonly Dictionary<string, UIPackage> packages = new Dictionary<string, UIPackage>();
        static UIPackage() { FrameRunner.OnReset += packages.Clear; }

        readonly Dictionary<string, JsonElement> components = new Dictionary<string, JsonElement>();
        public string name { get; }

        UIPackage(string name) { this.name = name; }

        static string NameOf(string path) => path.Substring(path.LastIndexOf('/') + 1);

        public static UIPackage AddPackage(string path)
        {
            string name = NameOf(path);
            if (packages.TryGetValue(name, out var found)) return found;
            var pkg = packages[name] = new UIPackage(name);
            if (Resources.Load(path) is TextAsset file)
            {
                var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                var root = JsonDocument.Parse(file.text, options).RootElement;
                if (root.TryGetProperty("components", out var comps))
                    foreach (var c in comps.EnumerateObject()) pkg.components[c.Name] = c.Value;
            }
            return pkg;
        }

        public static void RemovePackage(string nameOrPath) => packages.Remove(NameOf(nameOrPath));

        public static UIPackage GetByName(string name) => packages.TryGetValue(name, out var p) ? p : null;

        // null when the package has not been added, as in FairyGUI.
        public static GObject CreateObject(string pkgName, string resName)
        {
            var pkg = GetByName(pkgName);
            if (pkg == null) return null;
            var c = new GComponent { name = resName };
            pkg.Fill(c.n, resName);
            return c;
        }

        void Fill(Node n, string compName)
        {
            if (components.TryGetValue(compName, out var spec)) Fill(n, spec);
        }

        void Fill(Node n, JsonElement spec)
        {
            if (spec.TryGetProperty("controllers", out var cs))
                foreach (var c in cs.EnumerateArray())
                {
                    var pages = new List<string>();
                    foreach (var p in c.GetProperty("pages").EnumerateArray()) pages.Add(p.GetString());
                    n.controllers.Add(new Controller(c.GetProperty("name").GetString(), pages, Int(c, "selected", 0)));
                }
            if (spec.TryGetProperty("transitions", out var ts))
                foreach (var t in ts.EnumerateArray())
                    n.transitions.Add(t.ValueKind == JsonValueKind.String ? new Transition(t.GetString())
                        : new Transition(Str(t, "name")) { owner = n, show = Bool(t, "visible", true) });
            var groups = new List<(Node, string)>();
            foreach (var key in new[] { "children", "items" })
                if (spec.TryGetProperty(key, out var kids))
                    foreach (var k in kids.EnumerateArray())
                    {
                        var child = MakeChild(k);
                        child.parent = n;
                        n.children.Add(child);
                        if (k.TryGetProperty("group", out var g)) groups.Add((child, g.GetString()));
                        if (k.TryGetProperty("gear", out var gear))
                        {
                            child.gear = n.controllers.Find(c => c.name == Str(gear, "controller"));
                            child.gearPages = new List<int>();
                            foreach (var p in gear.GetProperty("pages").EnumerateArray()) child.gearPages.Add(p.GetInt32());
                        }
                    }
            foreach (var (child, g) in groups) child.group = n.children.Find(c => c.name == g);
        }

        Node MakeChild(JsonElement e)
        {
            GObject o = Str(e, "type") switch
            {
                "button" => new GButton(), "text" => new GTextField(), "list" => new GList(), "group" => new GGroup(),
                "graph" => new GGraph(), "loader" => new GLoader(), "image" => new GImage(), "progress" => new GProgressBar(),
                _ => new GComponent()
            };
            var n = o.n;
            n.name = Str(e, "name") ?? "";
            n.text = Str(e, "text");
            n.icon = Str(e, "icon");
            n.visible = Bool(e, "visible", true);
            n.grayed = Bool(e, "grayed", false);
            n.touchable = Bool(e, "touchable", true);
            n.value = Num(e, "value", 0);
            n.max = Num(e, "max", 100);
            n.fillAmount = Num(e, "fillAmount", 1);
            n.x = Num(e, "x", 0);
            n.y = Num(e, "y", 0);
            n.width = Num(e, "width", 0);
            n.height = Num(e, "height", 0);
            string template = Str(e, "component");
            if (template != null)
            {
                int slash = template.IndexOf('/');
                var pkg = slash < 0 ? this : GetByName(template.Substring(0, slash));
                pkg?.Fill(n, template.Substring(slash + 1));
            }
            Fill(n, e);
            return n;
        }

        static string Str(JsonElement e, string key) => e.TryGetProperty(key, out var v) ? v.GetString() : null;
        static bool Bool(JsonElement e, string key, bool def) => e.TryGetProperty(key, out var v) ? v.GetBoolean() : def;
        static float Num(JsonElement e, string key, float def) => e.TryGetProperty(key, out var v) ? v.GetSingle() : def;
        static int Int(JsonElement e, string key, int def) => e.TryGetProperty(key, out var v) ? v.GetInt32() : def;
    }
}
