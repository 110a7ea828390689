// Stands in for the Door library: reflection over any .NET object (properties, methods)
// and subscription to any event by name.
using System;
using System.Globalization;
using System.Reflection;

namespace Door
{
    public class Object
    {
        public Object(bool create)
        {
        }

        public object Value { get; set; }

        public void FromControl(object control)
        {
            Value = control;
        }

        public object GetProperty(string name)
        {
            return Value.GetType().GetProperty(name).GetValue(Value, null);
        }

        // An indexed property, e.g. "Item" on a ControlCollection.
        public object GetProperty(string name, int index)
        {
            PropertyInfo p = Value.GetType().GetProperty(name, new Type[] { typeof(int) });
            return p.GetValue(Value, new object[] { index });
        }

        // Calls a two-argument method; type1/type2 name the parameter types, e.g. "System.Int32".
        public object RunMethod(string name, string arg1, string type1, string arg2, string type2)
        {
            Type t1 = Type.GetType(type1);
            Type t2 = Type.GetType(type2);
            MethodInfo m = Value.GetType().GetMethod(name, new Type[] { t1, t2 });
            object[] args = new object[]
            {
                Convert.ChangeType(arg1, t1, CultureInfo.InvariantCulture),
                Convert.ChangeType(arg2, t2, CultureInfo.InvariantCulture)
            };
            return m.Invoke(Value, args);
        }
    }

    public class Event
    {
        public object Data { get; private set; }

        public event EventHandler NewEvent;

        // Subscribes to target's event of that name, whatever its delegate type.
        public Event(object target, string eventName)
        {
            EventInfo info = target.GetType().GetEvent(eventName);
            MethodInfo handler = typeof(Event).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            info.AddEventHandler(target, Delegate.CreateDelegate(info.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            Data = e;
            if (NewEvent != null)
            {
                NewEvent(this, e);
            }
        }
    }
}
