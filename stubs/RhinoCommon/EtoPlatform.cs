// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): the Eto platform Rhino would host; nothing is displayed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Eto.Forms;

namespace Rhino.UI
{
    internal sealed class EtoStandInPlatform : Eto.Platform
    {
        /// <summary>
        /// Only these handler types are registered, so making any other Eto widget finds no handler
        /// here, while Eto's desktop platforms register handlers for many more controls.
        /// </summary>
        private static readonly Type[] Handlers =
        {
            typeof(Application.IHandler), typeof(Form.IHandler), typeof(Dialog.IHandler), typeof(Panel.IHandler),
            typeof(TableLayout.IHandler), typeof(Label.IHandler), typeof(Button.IHandler), typeof(TextBox.IHandler),
            typeof(ComboBox.IHandler), typeof(ListBox.IHandler), typeof(CheckBox.IHandler), typeof(Slider.IHandler),
            typeof(ColorPicker.IHandler)
        };

        private EtoStandInPlatform()
        {
            foreach (var t in Handlers)
                Add(t, () => new HandlerProxy(t).GetTransparentProxy());
        }

        public override string ID => "RhinoStandIn";

        /// <summary>Brings up Eto's Application on this platform once.</summary>
        internal static void Start()
        {
            if (Application.Instance == null) new Application(new EtoStandInPlatform());
        }
    }

    /// <summary>
    /// A handler that keeps what is set on it and answers the rest: Enabled, Visible and
    /// RecurseToChildren true, VisualControls the widget's children, defaults otherwise. Calls
    /// that pass an Action (Invoke, AsyncInvoke) run it at once.
    /// </summary>
    internal sealed class HandlerProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly Type handlerType;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public HandlerProxy(Type handlerType) : base(handlerType) { this.handlerType = handlerType; }

        public string TypeName { get => handlerType.FullName; set { } }
        public bool CanCastTo(Type fromType, object o) => fromType.IsAssignableFrom(handlerType) || fromType == typeof(object);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var name = method.Name;
            object result = null;
            if (name.StartsWith("set_") && call.ArgCount == 1)
                values[name.Substring(4)] = call.Args[0];
            else if (name.StartsWith("get_") && call.ArgCount == 0)
            {
                var prop = name.Substring(4);
                if (!values.TryGetValue(prop, out result))
                    result = prop == "Enabled" || prop == "Visible" || prop == "RecurseToChildren" ? true
                        : prop == "VisualControls" ? (values.TryGetValue("Widget", out var w) && w is Container c ? c.Controls.ToArray() : new Control[0])
                        : Default(method.ReturnType);
            }
            else
            {
                // Every call that passes an Action runs it at once, so AsyncInvoke runs its action
                // before returning, unlike Eto, which queues it for the UI thread.
                foreach (var a in call.Args.OfType<Action>()) a();
                result = Default(method.ReturnType);
            }
            return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }

        private static object Default(Type t)
        {
            if (t == typeof(void)) return null;
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return Array.CreateInstance(t.GetGenericArguments()[0], 0);
            return null;
        }
    }
}
