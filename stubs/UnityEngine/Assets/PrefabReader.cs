// Stand-in for the Unity engine (UnityEngine): the prefab asset format, read from a plain text form (stand-in only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    // The plain prefab form. One object per line, children indented two spaces deeper than their parent:
    //
    //   BattleUI layer=UI
    //     + RectTransform sizeDelta=200,40
    //     + BattleUI hpText=@Top/Hp:Text goldCount=3 icons=[@A:Image,@B] skin=res:Atlas/skin
    //     Top
    //       Hp active=false tag=Player position=0,1,0
    //         + Text text="100 HP" color=1,0,0,1
    //
    // - Object line: the name (quoted if it has spaces), then options: active=true|false, tag=, layer=<number or
    //   layer name>, position=x,y,z / rotation=x,y,z (euler) / scale=x,y,z (all local).
    // - Component line "+ Type field=value ...", one level below its object. The type is found by name in any loaded
    //   assembly (game types first, then UnityEngine...). "+ Transform" sets the existing transform; "+ RectTransform"
    //   replaces it. A field is a public or [SerializeField] field, or a public settable property; "a.b=v" reaches into
    //   a nested serializable value and "a.2=v" into an array/list element (the array grows as needed).
    // - Values: numbers, true/false, strings (quoted "..." with \" \\ \n if they hold spaces), enums by name (flags
    //   A|B), vectors/colors/structs as comma lists 1,2,3 (in parentheses inside arrays: [(1,2),(3,4)]), arrays and
    //   lists [a,b,c], null, references @path:Type (path from the root; "@." is the root; without ":Type" the field's
    //   type picks the GameObject, Transform or component) and res:Path for an asset loaded with Resources.Load.
    //   A type with an implicit conversion or a one-argument constructor takes that argument (FsmFloat, IntReactiveProperty).
    // - Lines starting with # are comments. Field values are set after the whole prefab is built, so references may
    //   point anywhere in it. Awake/OnEnable do not run on the template; they run on its instances.
    public static class PrefabReader
    {
        const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        class Line
        {
            public int number;
            public int depth;
            public List<string> tokens;
        }

        public static GameObject Read(string text, string name)
        {
            var lines = new List<Line>();
            var raw = text.Replace("\r", "").Split('\n');
            for (int i = 0; i < raw.Length; i++)
            {
                string s = raw[i];
                string trimmed = s.TrimStart(' ');
                if (trimmed.Trim().Length == 0 || trimmed.StartsWith("#"))
                    continue;
                lines.Add(new Line { number = i + 1, depth = (s.Length - trimmed.Length) / 2, tokens = Tokenize(trimmed.Trim()) });
            }
            if (lines.Count == 0 || lines[0].tokens[0] == "+")
                throw new FormatException("prefab " + name + ": the first line must be the root object");

            // The root is marked a prefab template before anything is added, so no component of it gets Awake.
            var root = new GameObject(Unquote(lines[0].tokens[0]));
            root.isPrefabTemplate = true;
            try
            {
                Build(lines, root, name);
            }
            catch
            {
                Object.DestroyImmediate(root);
                throw;
            }
            return root;
        }

        static void Build(List<Line> lines, GameObject root, string name)
        {
            var stack = new List<GameObject>();
            var fieldWork = new List<KeyValuePair<Component, Line>>();
            var activeWork = new List<KeyValuePair<GameObject, bool>>();
            foreach (var line in lines)
            {
                if (line.tokens[0] == "+")
                {
                    if (line.depth < 1 || line.depth > stack.Count || line.tokens.Count < 2)
                        throw new FormatException(Where(name, line) + "component line not under an object");
                    var owner = stack[line.depth - 1];
                    Type type = FindType(line.tokens[1]);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                        throw new FormatException(Where(name, line) + "unknown component type " + line.tokens[1]);
                    Component c = type == typeof(Transform) ? owner.transform : owner.AddComponent(type);
                    fieldWork.Add(new KeyValuePair<Component, Line>(c, line));
                    continue;
                }
                if (line.depth > stack.Count || (stack.Count > 0 && line.depth == 0))
                    throw new FormatException(Where(name, line) + "bad indentation");
                stack.RemoveRange(line.depth, stack.Count - line.depth);
                GameObject go = root;
                if (line.depth > 0)
                {
                    go = new GameObject(Unquote(line.tokens[0]));
                    go.transform.SetParent(stack[line.depth - 1].transform, false);
                }
                stack.Add(go);
                var tr = go.transform;
                for (int t = 1; t < line.tokens.Count; t++)
                {
                    string key, value;
                    SplitPair(line.tokens[t], name, line, out key, out value);
                    switch (key)
                    {
                        case "active": activeWork.Add(new KeyValuePair<GameObject, bool>(go, bool.Parse(value))); break;
                        case "tag": go.tag = Unquote(value); break;
                        case "layer":
                            int layer;
                            go.layer = int.TryParse(value, out layer) ? layer : LayerMask.NameToLayer(Unquote(value));
                            break;
                        case "position": tr.localPosition = (Vector3)Convert(value, typeof(Vector3), root); break;
                        case "rotation": tr.localEulerAngles = (Vector3)Convert(value, typeof(Vector3), root); break;
                        case "scale": tr.localScale = (Vector3)Convert(value, typeof(Vector3), root); break;
                        default: throw new FormatException(Where(name, line) + "unknown object option " + key);
                    }
                }
            }
            foreach (var work in fieldWork)
            {
                var line = work.Value;
                for (int t = 2; t < line.tokens.Count; t++)
                {
                    string key, value;
                    SplitPair(line.tokens[t], name, line, out key, out value);
                    try
                    {
                        SetPath(work.Key, key.Split('.'), 0, value, root);
                    }
                    catch (Exception e)
                    {
                        throw new FormatException(Where(name, line) + key + ": " + e.Message, e);
                    }
                }
            }
            foreach (var work in activeWork)
                work.Key.SetActive(work.Value);
        }

        static string Where(string name, Line line)
        {
            return "prefab " + name + " line " + line.number + ": ";
        }

        static void SplitPair(string token, string name, Line line, out string key, out string value)
        {
            int eq = token.IndexOf('=');
            if (eq <= 0)
                throw new FormatException(Where(name, line) + "expected key=value, got " + token);
            key = token.Substring(0, eq);
            value = token.Substring(eq + 1);
        }

        // Splits on `sep` outside quotes, brackets and parentheses.
        static List<string> Split(string s, Func<char, bool> isSep)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            int nest = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted)
                {
                    if (c == '\\' && i + 1 < s.Length)
                        sb.Append(c).Append(s[++i]);
                    else
                    {
                        if (c == '"')
                            quoted = false;
                        sb.Append(c);
                    }
                    continue;
                }
                if (c == '"')
                    quoted = true;
                else if (c == '[' || c == '(')
                    nest++;
                else if (c == ']' || c == ')')
                    nest--;
                else if (nest == 0 && isSep(c))
                {
                    parts.Add(sb.ToString().Trim());
                    sb.Clear();
                    continue;
                }
                sb.Append(c);
            }
            parts.Add(sb.ToString().Trim());
            return parts;
        }

        static List<string> Tokenize(string s)
        {
            return Split(s, c => c == ' ' || c == '\t').FindAll(t => t.Length > 0);
        }

        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"')
                return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1)
                {
                    c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static string Strip(string s, char open, char close)
        {
            return s.Length >= 2 && s[0] == open && s[s.Length - 1] == close ? s.Substring(1, s.Length - 2).Trim() : s;
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (typeCache.TryGetValue(name, out found))
                return found;
            int best = int.MaxValue;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
                foreach (var t in types)
                {
                    int rank = t.FullName == name ? 0
                        : t.Name != name || t.IsNested ? int.MaxValue
                        : t.Namespace == null ? 1
                        : t.Namespace.StartsWith("UnityEngine") ? 2 : 3;
                    if (rank < best)
                    {
                        best = rank;
                        found = t;
                    }
                }
            }
            typeCache[name] = found;
            return found;
        }

        // Sets target.<segs[i]>...= value; returns the target (a new one when an array had to grow).
        static object SetPath(object target, string[] segs, int i, string raw, GameObject root)
        {
            string seg = segs[i];
            Type type;
            object current;
            Action<object> set;
            int index;
            var list = target as IList;
            if (list != null && int.TryParse(seg, out index))
            {
                type = target is Array ? target.GetType().GetElementType() : target.GetType().GetGenericArguments()[0];
                if (target is Array && index >= list.Count)
                {
                    var grown = Array.CreateInstance(type, index + 1);
                    Array.Copy((Array)target, grown, list.Count);
                    target = list = grown;
                }
                while (list.Count <= index)
                    list.Add(type.IsValueType ? Activator.CreateInstance(type) : null);
                current = list[index];
                set = v => list[index] = v;
            }
            else
            {
                FieldInfo field = null;
                for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
                {
                    var f = t.GetField(seg, InstanceAll | BindingFlags.DeclaredOnly);
                    // Only the public-or-[SerializeField] test is made, so a public field marked
                    // [NonSerialized] is still set here, whereas Unity's serializer skips such a
                    // field.
                    if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        field = f;
                }
                if (field != null)
                {
                    type = field.FieldType;
                    current = field.GetValue(target);
                    set = v => field.SetValue(target, v);
                }
                else
                {
                    // Public settable properties are written here as a fallback, which Unity's
                    // serializer never does, since it stores fields only.
                    var prop = target.GetType().GetProperty(seg, BindingFlags.Instance | BindingFlags.Public);
                    if (prop == null || !prop.CanWrite)
                        throw new MissingMemberException(target.GetType().Name + " has no serialized field or settable property " + seg);
                    type = prop.PropertyType;
                    current = prop.CanRead ? prop.GetValue(target) : null;
                    set = v => prop.SetValue(target, v);
                }
            }
            if (i == segs.Length - 1)
                set(Convert(raw, type, root));
            else
            {
                if (current == null)
                    current = type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true);
                set(SetPath(current, segs, i + 1, raw, root));
            }
            return target;
        }

        static object Convert(string raw, Type type, GameObject root)
        {
            if (raw == "null" && !type.IsValueType)
                return null;
            if (type == typeof(string))
                return Unquote(raw);
            if (type == typeof(object))
                return Unquote(raw);
            if (type.IsEnum)
                return Enum.Parse(type, Unquote(raw).Replace('|', ','), true);
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(Unquote(raw), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type))
                return Reference(raw, type, root);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string inner = Strip(raw, '[', ']');
                var items = inner.Length == 0 ? new List<string>() : Split(inner, c => c == ',');
                var list = type.IsArray ? (IList)Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
                for (int k = 0; k < items.Count; k++)
                {
                    object v = Convert(items[k], elem, root);
                    if (type.IsArray)
                        list[k] = v;
                    else
                        list.Add(v);
                }
                return list;
            }
            var parts = Split(Strip(raw, '(', ')'), c => c == ',');
            if (parts.Count == 1)
            {
                foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType != type
                        && IsSimple(m.GetParameters()[0].ParameterType))
                        return m.Invoke(null, new[] { Convert(parts[0], m.GetParameters()[0].ParameterType, root) });
                }
            }
            foreach (var ctor in type.GetConstructors())
            {
                var ps = ctor.GetParameters();
                if (ps.Length != parts.Count || !Array.TrueForAll(ps, p => IsSimple(p.ParameterType)))
                    continue;
                var args = new object[ps.Length];
                for (int k = 0; k < ps.Length; k++)
                    args[k] = Convert(parts[k], ps[k].ParameterType, root);
                return ctor.Invoke(args);
            }
            throw new FormatException("cannot read '" + raw + "' as " + type.Name);
        }

        static bool IsSimple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        static Object Reference(string raw, Type type, GameObject root)
        {
            if (raw.StartsWith("res:"))
            {
                var asset = Resources.Load(Unquote(raw.Substring(4)), type);
                if (asset == null)
                    throw new FormatException("no asset " + raw);
                return asset;
            }
            if (!raw.StartsWith("@"))
                throw new FormatException("expected @path, res:Path or null, got " + raw);
            string path = raw.Substring(1);
            string typeName = null;
            int colon = path.LastIndexOf(':');
            if (colon >= 0)
            {
                typeName = path.Substring(colon + 1);
                path = path.Substring(0, colon);
            }
            path = Unquote(path);
            Transform t = path == "." || path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null)
                throw new FormatException("no object " + path + " in the prefab");
            Type want = typeName != null ? FindType(typeName) : type;
            if (want == null)
                throw new FormatException("unknown type " + typeName);
            Object found = typeof(Component).IsAssignableFrom(want) ? t.GetComponent(want) : t.gameObject;
            if (found == null || !type.IsInstanceOfType(found))
                throw new FormatException("@" + path + " has no " + (typeName ?? type.Name));
            return found;
        }
    }
}
