/*
 * Lets callers add arbitrary members to an object at run time through the dynamic keyword while
 * keeping those members serializable. The meta-object routes every member read or write on a
 * dynamic reference to GetValue or SetValue, and both of these work on one dictionary. Json.NET
 * writes that dictionary's entries as top-level properties through JsonExtensionData. The
 * data-contract serializer writes the dictionary as a single member.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Reflection;
using Newtonsoft.Json;

namespace CaldeDor.Dynamic
{
    [KnownType(typeof(byte[]))]
    [JsonObject]
    [DataContract]
    public class SerializableDynamicObject : IDynamicMetaObjectProvider
    {
        [DataMember]
        [JsonExtensionData]
        protected IDictionary<string, object> DynamicProperties = new Dictionary<string, object>();

        /// <summary>
        /// The runtime binder calls this whenever a dynamic operation reaches this instance, and
        /// the meta-object it returns builds the call expressions below.
        /// </summary>
        public DynamicMetaObject GetMetaObject(Expression expression)
        {
            return new SerializableDynamicMetaObject(expression, BindingRestrictions.GetInstanceRestriction(expression, this), this);
        }

        /// <summary>
        /// Adds the entry or overwrites it. Names are compared case-sensitively by the default
        /// dictionary comparer. Returning the value lets a dynamic assignment expression yield the
        /// assigned value.
        /// </summary>
        public virtual object SetValue(string name, object value)
        {
            if (DynamicProperties.ContainsKey(name))
                DynamicProperties[name] = value;
            else DynamicProperties.Add(name, value);
            return value;
        }

        /// <summary>
        /// A name that was never set yields null instead of throwing, so reading a missing member
        /// looks the same as reading one that was set to null.
        /// </summary>
        public virtual object GetValue(string name)
        {
            return (DynamicProperties.TryGetValue(name, out var value)) ? value : null;
        }

        public IEnumerable<string> GetDynamicMemberNames()
        {
            return DynamicProperties.Keys;
        }
    }

    class SerializableDynamicMetaObject : DynamicMetaObject
    {
        private Type _objType;

        public SerializableDynamicMetaObject(Expression expression, BindingRestrictions restrictions, object value)
            : base(expression, restrictions, value)
        {
            // The runtime type is stored, not the declared one, so the expressions below cast to
            // the actual subclass and look its methods up there.
            _objType = value.GetType();
        }

        public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
        {
            var expression = Expression;
            var propName = System.Linq.Expressions.Expression.Constant(binder.Name);
            var mi = _objType.GetMethod("GetValue", BindingFlags.Public | BindingFlags.Instance);
            // Builds a call of GetValue on the target cast to its runtime type. For example,
            // reading d.Total on an instance of type T becomes ((T)d).GetValue("Total").
            var pCall = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Convert(expression, _objType), mi, propName);
            // The member name is baked in as a constant, and the type restriction lets the binder
            // reuse this rule for later instances of the same runtime type.
            return new DynamicMetaObject(pCall, BindingRestrictions.GetTypeRestriction(expression, _objType));
        }

        public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
        {
            var expression = Expression;
            var propName = System.Linq.Expressions.Expression.Constant(binder.Name);
            // Boxes value types so that the call matches SetValue's object parameter. Without
            // this, assigning an int would not bind.
            var propVal = System.Linq.Expressions.Expression.Convert(value.Expression, typeof(object));
            var mi = _objType.GetMethod("SetValue", BindingFlags.Public | BindingFlags.Instance);
            var pCall = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Convert(expression, _objType), mi, propName, propVal);
            return new DynamicMetaObject(pCall, BindingRestrictions.GetTypeRestriction(expression, _objType));
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return ((SerializableDynamicObject)Value).GetDynamicMemberNames();
        }
    }
}
