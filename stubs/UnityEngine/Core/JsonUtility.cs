// Stand-in for the Unity engine (UnityEngine): JsonUtility, following Unity's serialisation rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type type = obj.GetType();
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || type.IsEnum || IsList(type))
                throw new ArgumentException("JSON must represent an object type.");
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(writer, obj, type, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = New(type);
            return Overwrite(Parse(json), obj, type, 0);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            Overwrite(Parse(json), objectToOverwrite, objectToOverwrite.GetType(), 0);
        }

        static JsonObject Parse(string json)
        {
            JsonNode node = JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            JsonObject o = node as JsonObject;
            if (o == null) throw new ArgumentException("JSON must represent an object type.");
            return o;
        }

        // ---- which fields ----

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsEngineType(Type t) { return t.Namespace == "UnityEngine"; }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (t.IsValueType && IsEngineType(t) ? f.IsDefined(typeof(NonSerializedAttribute), false) : !Cloner.Serialized(f)) continue;
                    if (!IsSerializableType(f.FieldType, true)) continue;
                    yield return f;
                }
        }

        // Like Unity, a class without a parameterless constructor is made without running one.
        static object New(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
            if (allowCollection && IsList(t)) return IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType) return !t.IsGenericType && (t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t)) && t != typeof(decimal);
            return Cloner.IsSerializableClass(t) && !t.IsArray && !IsList(t);
        }

        // ---- writing ----

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (depth >= MaxDepth && !f.FieldType.IsPrimitive && f.FieldType != typeof(string) && !f.FieldType.IsEnum) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(float)) w.WriteRawValue(FormatFloat((float)value, "R"));
            else if (type == typeof(double)) w.WriteRawValue(FormatFloat((double)value, "R"));
            else if (type == typeof(char)) w.WriteNumberValue((int)(char)value);
            else if (type.IsEnum) w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (type == typeof(ulong)) w.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                Object o = value as Object;
                w.WriteNumber("instanceID", o == null ? 0 : o.GetInstanceID());
                w.WriteEndObject();
            }
            else if (type.IsArray || IsList(type))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value) WriteValue(w, item, et, depth + 1);
                w.WriteEndArray();
            }
            else
            {
                if (value == null) value = New(type);
                WriteObject(w, value, type, depth + 1);
            }
        }

        static string FormatFloat(double v, string format)
        {
            if (double.IsNaN(v) || double.IsInfinity(v)) return "0.0";
            string s = v.ToString(format, CultureInfo.InvariantCulture);
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
            return s;
        }

        static string FormatFloat(float v, string format)
        {
            if (float.IsNaN(v) || float.IsInfinity(v)) return "0.0";
            string s = v.ToString(format, CultureInfo.InvariantCulture);
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
            return s;
        }

        // ---- reading ----

        static object Overwrite(JsonObject json, object obj, Type type, int depth)
        {
            foreach (FieldInfo f in Fields(type))
            {
                JsonNode node;
                if (!json.TryGetPropertyValue(f.Name, out node)) continue;
                object current = f.GetValue(obj);
                f.SetValue(obj, Read(node, f.FieldType, current, depth));
            }
            return obj;
        }

        static object Read(JsonNode node, Type type, object current, int depth)
        {
            if (type == typeof(string))
            {
                if (node == null) return "";
                JsonValue sv = node as JsonValue;
                return sv != null && sv.GetValueKind() == JsonValueKind.String ? sv.GetValue<string>() : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                JsonValue ev = node as JsonValue;
                if (ev != null && ev.GetValueKind() == JsonValueKind.String) return Enum.Parse(type, ev.GetValue<string>(), true);
                return Enum.ToObject(type, (long)Number(node));
            }
            if (type == typeof(bool))
            {
                JsonValue bv = node as JsonValue;
                if (bv == null) return false;
                JsonValueKind kind = bv.GetValueKind();
                return kind == JsonValueKind.True || (kind == JsonValueKind.Number && Number(node) != 0);
            }
            if (type.IsPrimitive)
            {
                double d = Number(node);
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(char)) return (char)(int)d;
                return Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                JsonObject ro = node as JsonObject;
                JsonNode id;
                if (ro == null || !ro.TryGetPropertyValue("instanceID", out id)) return null;
                return FindByInstanceID((int)Number(id), type);
            }
            if (type.IsArray || IsList(type))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray arr = node as JsonArray;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                if (arr != null)
                    foreach (JsonNode item in arr) list.Add(Read(item, et, null, depth + 1));
                if (IsList(type)) return list;
                Array a = Array.CreateInstance(et, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object target = current ?? New(type);
            JsonObject o = node as JsonObject;
            if (o == null || depth >= MaxDepth) return target;
            return Overwrite(o, target, type, depth + 1);
        }

        static double Number(JsonNode node)
        {
            JsonValue v = node as JsonValue;
            if (v == null) return 0;
            switch (v.GetValueKind())
            {
                case JsonValueKind.Number: return v.GetValue<double>();
                case JsonValueKind.True: return 1;
                case JsonValueKind.String:
                    double d;
                    return double.TryParse(v.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            return 0;
        }

        static Object FindByInstanceID(int id, Type type)
        {
            if (id == 0) return null;
            // Only the GameObjects and components that SceneObjects yields are matched here, so
            // the ID of any other Object, such as a ScriptableObject, reads back as null; Unity
            // resolves any loaded object.
            foreach (GameObject go in World.SceneObjects())
            {
                if (go.GetInstanceID() == id) return type.IsInstanceOfType(go) ? go : null;
                foreach (Component c in go.m_Components)
                    if (c.GetInstanceID() == id) return type.IsInstanceOfType(c) ? c : null;
            }
            return null;
        }
    }
}
