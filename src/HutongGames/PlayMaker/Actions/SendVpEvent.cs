/*
 * Fires a named event through the vp event system, either globally or at one object, with an
 * optional argument taken from a PlayMaker FunctionCall. OnEnter resolves the receiver.
 * DoSendMessage then builds the argument from the call's declared parameter type and chooses the
 * global or the targeted send. The action finishes after that single attempt.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("MyAction")]
    public class SendVpEvent : FsmStateAction
    {
        [Tooltip("接收的对象，如果为空发的是全局消息，如果不为空发的是指定对象消息")]
        public FsmOwnerDefault gameObject;
        public FsmString eventName;

        [RequiredField]
        public FunctionCall functionCall;

        private static Dictionary<string, int> gy;

        public override void Reset()
        {
            gameObject = null;
            functionCall = null;
        }

        public override void OnEnter()
        {
            // When no object resolves, DoSendMessage routes the event to the global channel
            // instead of a target.
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            DoSendMessage(go);

            // Finish runs even when nothing was sent, so an empty event name still lets the state
            // move on.
            Finish();
        }

        private void DoSendMessage(GameObject _go)
        {
            // A null or empty name sends nothing at all.
            if (string.IsNullOrEmpty(eventName.Value))
            {
                return ;
            }

            object argobj = null;

            // ParameterType is matched as an exact string. "None", or any type not listed, leaves
            // argobj null, so the event goes out without an argument.
            switch (functionCall.ParameterType)
            {
                case "None":
                    break;
                case "bool":
                    // Value types such as bool, int, float, the vectors, Rect, Color and
                    // Quaternion are boxed into the object here.
                    argobj = functionCall.BoolParameter.Value;
                    break;
                case "int":
                    argobj = functionCall.IntParameter.Value;
                    break;
                case "float":
                    argobj = functionCall.FloatParameter.Value;
                    break;
                case "string":
                    argobj = functionCall.StringParameter.Value;
                    break;
                case "Vector2":
                    argobj = functionCall.Vector2Parameter.Value;
                    break;
                case "Vector3":
                    argobj = functionCall.Vector3Parameter.Value;
                    break;
                case "Rect":
                    argobj = functionCall.RectParamater.Value;
                    break;
                case "GameObject":
                    argobj = functionCall.GameObjectParameter.Value;
                    break;
                case "Material":
                    argobj = functionCall.MaterialParameter.Value;
                    break;
                case "Texture":
                    argobj = functionCall.TextureParameter.Value;
                    break;
                case "Color":
                    argobj = functionCall.ColorParameter.Value;
                    break;
                case "Quaternion":
                    argobj = functionCall.QuaternionParameter.Value;
                    break;
                case "Object":
                    argobj = functionCall.ObjectParameter.Value;
                    break;
                case "Enum":
                    argobj = functionCall.EnumParameter.Value;
                    break;
                case "Array":
                    // "Array" passes the whole Values array as one single argument.
                    argobj = functionCall.ArrayParameter.Values;
                    break;
            }


            if (_go == null)
            {
                // A parameter whose own value is null, such as an empty GameObject or string, also
                // takes the no-argument path.
                if (argobj == null)
                {
                    vp_GlobalEvent.Send(eventName.Value);
                }
                else
                {
                    // The argument goes through the object-typed overload, so it is sent as object
                    // whatever its real type is.
                    vp_GlobalEvent<object>.Send(eventName.Value,argobj);
                }
            }
            else
            {
                if (argobj == null)
                {
                    vp_TargetEvent.Send(_go, eventName.Value, vp_TargetEventOptions.DontRequireReceiver);
                }
                else
                {
                    vp_TargetEvent<object>.Send(_go, eventName.Value, argobj, vp_TargetEventOptions.DontRequireReceiver);
                }
            }
        }

    }
}
