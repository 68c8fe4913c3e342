// Stand-in for PlayMaker (HutongGames.PlayMaker): FSM variables, owner targets and the variable table.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name;
        public bool UseVariable;

        protected NamedVariable()
        {
            Name = "";
        }

        protected NamedVariable(string name)
        {
            Name = name ?? "";
            UseVariable = !string.IsNullOrEmpty(Name);
        }

        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(Name); }
        }

        public abstract object RawValue { get; set; }

        internal NamedVariable Copy()
        {
            NamedVariable copy = (NamedVariable)MemberwiseClone();
            FsmArray array = copy as FsmArray;
            if (array != null) array.Values = (object[])array.Values.Clone();
            return copy;
        }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;

        public FsmBool() { }
        public FsmBool(string name) : base(name) { }
        public FsmBool(bool value) { Value = value; }

        public override object RawValue { get { return Value; } set { Value = (bool)value; } }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool(value);
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value;

        public FsmInt() { }
        public FsmInt(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (int)value; } }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { Value = value };
        }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;

        public FsmFloat() { }
        public FsmFloat(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (float)value; } }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmString : NamedVariable
    {
        private string value = "";

        public FsmString() { }
        public FsmString(string name) : base(name) { }

        public string Value
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public override object RawValue { get { return Value; } set { Value = (string)value; } }

        public static implicit operator FsmString(string value)
        {
            return new FsmString { Value = value };
        }
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value;

        public FsmVector2() { }
        public FsmVector2(string name) : base(name) { }
        public FsmVector2(Vector2 value) { Value = value; }

        public override object RawValue { get { return Value; } set { Value = (Vector2)value; } }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value;

        public FsmVector3() { }
        public FsmVector3(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (Vector3)value; } }

        public static implicit operator FsmVector3(Vector3 value)
        {
            return new FsmVector3 { Value = value };
        }
    }

    public class FsmColor : NamedVariable
    {
        public Color Value;

        public FsmColor() { }
        public FsmColor(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (Color)value; } }
    }

    public class FsmRect : NamedVariable
    {
        public Rect Value;

        public FsmRect() { }
        public FsmRect(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (Rect)value; } }
    }

    public class FsmQuaternion : NamedVariable
    {
        public Quaternion Value = Quaternion.identity;

        public FsmQuaternion() { }
        public FsmQuaternion(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (Quaternion)value; } }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value;

        public FsmGameObject() { }
        public FsmGameObject(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (GameObject)value; } }
    }

    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value;

        public FsmObject() { }
        public FsmObject(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (UnityEngine.Object)value; } }

        public static implicit operator FsmObject(UnityEngine.Object value)
        {
            return new FsmObject { Value = value };
        }
    }

    public class FsmMaterial : FsmObject
    {
        public FsmMaterial() { }
        public FsmMaterial(string name) : base(name) { }

        public new Material Value
        {
            get { return base.Value as Material; }
            set { base.Value = value; }
        }
    }

    public class FsmTexture : FsmObject
    {
        public FsmTexture() { }
        public FsmTexture(string name) : base(name) { }

        public new Texture Value
        {
            get { return base.Value as Texture; }
            set { base.Value = value; }
        }
    }

    public class FsmEnum : NamedVariable
    {
        public Enum Value;

        public FsmEnum() { }
        public FsmEnum(string name) : base(name) { }

        public override object RawValue { get { return Value; } set { Value = (Enum)value; } }
    }

    public class FsmArray : NamedVariable
    {
        private object[] values = new object[0];

        public FsmArray() { }
        public FsmArray(string name) : base(name) { }

        public object[] Values
        {
            get { return values; }
            set { values = value ?? new object[0]; }
        }

        public int Length
        {
            get { return values.Length; }
        }

        public override object RawValue { get { return Values; } set { Values = (object[])value; } }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public FsmGameObject GameObject = new FsmGameObject();
    }

    public class FunctionCall
    {
        public string ParameterType = "None";
        public FsmBool BoolParameter = new FsmBool();
        public FsmInt IntParameter = new FsmInt();
        public FsmFloat FloatParameter = new FsmFloat();
        public FsmString StringParameter = new FsmString();
        public FsmVector2 Vector2Parameter = new FsmVector2();
        public FsmVector3 Vector3Parameter = new FsmVector3();
        public FsmRect RectParamater = new FsmRect();
        public FsmGameObject GameObjectParameter = new FsmGameObject();
        public FsmMaterial MaterialParameter = new FsmMaterial();
        public FsmTexture TextureParameter = new FsmTexture();
        public FsmColor ColorParameter = new FsmColor();
        public FsmQuaternion QuaternionParameter = new FsmQuaternion();
        public FsmObject ObjectParameter = new FsmObject();
        public FsmEnum EnumParameter = new FsmEnum();
        public FsmArray ArrayParameter = new FsmArray();
    }

    // The variables of one FSM (or the globals). Get... hands back a detached variable when the name
    // is unknown, as PlayMaker does; Find... gives null.
    public class FsmVariables
    {
        private readonly List<NamedVariable> variables = new List<NamedVariable>();

        // Stand-in only: declares a variable (replaces one of the same name and type).
        public void AddVariable(NamedVariable variable)
        {
            if (variable == null) return;
            variable.UseVariable = true;
            for (int i = 0; i < variables.Count; i++)
            {
                if (variables[i].Name == variable.Name && variables[i].GetType() == variable.GetType())
                {
                    variables[i] = variable;
                    return;
                }
            }
            variables.Add(variable);
        }

        public NamedVariable GetVariable(string name)
        {
            for (int i = 0; i < variables.Count; i++)
            {
                if (variables[i].Name == name) return variables[i];
            }
            return null;
        }

        private T Find<T>(string name) where T : NamedVariable
        {
            for (int i = 0; i < variables.Count; i++)
            {
                T v = variables[i] as T;
                if (v != null && v.GetType() == typeof(T) && v.Name == name) return v;
            }
            return null;
        }

        public FsmArray FindFsmArray(string name) { return Find<FsmArray>(name); }

        public FsmBool GetFsmBool(string name) { return Find<FsmBool>(name) ?? new FsmBool(name); }
        public FsmInt GetFsmInt(string name) { return Find<FsmInt>(name) ?? new FsmInt(name); }
        public FsmFloat GetFsmFloat(string name) { return Find<FsmFloat>(name) ?? new FsmFloat(name); }
        public FsmString GetFsmString(string name) { return Find<FsmString>(name) ?? new FsmString(name); }
        public FsmVector2 GetFsmVector2(string name) { return Find<FsmVector2>(name) ?? new FsmVector2(name); }
        public FsmVector3 GetFsmVector3(string name) { return Find<FsmVector3>(name) ?? new FsmVector3(name); }
        public FsmColor GetFsmColor(string name) { return Find<FsmColor>(name) ?? new FsmColor(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Find<FsmGameObject>(name) ?? new FsmGameObject(name); }
        public FsmObject GetFsmObject(string name) { return Find<FsmObject>(name) ?? new FsmObject(name); }
        public FsmEnum GetFsmEnum(string name) { return Find<FsmEnum>(name) ?? new FsmEnum(name); }
        public FsmArray GetFsmArray(string name) { return Find<FsmArray>(name) ?? new FsmArray(name); }

        // Copies every variable; map tells which copy stands for which original.
        internal FsmVariables Copy(Dictionary<NamedVariable, NamedVariable> map)
        {
            FsmVariables copy = new FsmVariables();
            for (int i = 0; i < variables.Count; i++)
            {
                NamedVariable v = variables[i].Copy();
                map[variables[i]] = v;
                copy.variables.Add(v);
            }
            return copy;
        }
    }
}
