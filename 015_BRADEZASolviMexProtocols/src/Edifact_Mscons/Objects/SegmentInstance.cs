using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
    [Serializable]
    public abstract class SegmentInstance
    {
        private string raw = null;
        private SegmentType type;

        public SegmentInstance()
        {
            isValid = false;

            // This first assignment is overwritten on the next line, so the value never survives
            // construction.
            type = SegmentType.None;
            // The concrete class name must match a SegmentType member exactly, or Enum.Parse
            // throws and the segment cannot be constructed; a subclass named UNS maps to
            // SegmentType.UNS.
            type = (SegmentType)Enum.Parse(typeof(SegmentType), this.GetType().Name);
        }

        protected bool isValid = false;
        //---------------------
        public string Raw
        {
            get
            {
                return raw ;
            }

            set
            {
                raw = value;
            }
        }

        public string SegmentName
        {
            get
            {
                return type.ToString();
            }
        }

        //---------------------

        public SegmentType SegmentType
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public virtual void Store(List<ComponentText> components)
        {
        }

        /// <summary>
        /// Sets a value to a specfic property in this (child/concrete)Class
        /// depending on the index of the Annotation{PositionAttribute} on each property
        /// </summary>
        /// <param name="value"></param>
        /// <param name="index"></param>
        internal void SetProperty(FieldElement value, int index)
        {
            // Validation runs before any property is set, so a failing element throws and leaves
            // this segment unchanged for that call.
            ValidateProperties(value);

            PropertyInfo[] props = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < props.Length; i++)
            {
                Attribute attr = props[i].GetCustomAttribute(typeof(PositionAttribute));
                if (attr != null && attr is PositionAttribute)
                {
                    PositionAttribute pos = attr as PositionAttribute;
                    // Positions in PositionAttribute are one-based while the caller's index is
                    // zero-based, so index 0 fills the property marked Position(1).
                    if (pos != null && pos.Pos == index + 1)
                    {
                        PropertyInfo prop = props[i];
                        SetValue(props[i], value);
                        // Only the first property carrying the matching position is set; a second
                        // property with the same position is never reached. If no property
                        // matches, the value is dropped without an error.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Check for the Validations on the respective Object properties
        /// </summary>
        protected virtual void ValidateProperties(ComponentText value)
        {
            PropertyInfo[] props = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < props.Length; i++)
            {
                var validations = props[i].GetCustomAttributes<ValidationAttribute>().OrderBy(a=>a.Priority);
                foreach (ValidationAttribute attr in validations)
                {
                    var content = props[i].GetValue(value);
                    attr.IsValid(props[i]);
                }
            }
        }

        /// <summary>
        /// Check for the Validations on the respective Object properties
        /// In case that any of the validations fails,
        /// an exeption is thrown
        /// </summary>
        protected virtual void ValidateProperties(FieldElement value)
        {
            // Reflection reads the validation attributes from the element's own properties, not
            // from this segment's properties.
            PropertyInfo[] props = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < props.Length; i++)
            {
                // Lower Priority values run first, so the first failing attribute in that order
                // decides the exception message.
                var validations = props[i].GetCustomAttributes<ValidationAttribute>().OrderBy(a => a.Priority);
                foreach (ValidationAttribute attr in validations)
                {
                    var content = props[i].GetValue(value);
                    if (!attr.IsValid(content))
                    {
                        // Only RequiredAttribute and StringLengthAttribute get a detail text; any
                        // other failing validation throws with just the element name.
                        string message = string.Empty;
                        if (attr is RequiredAttribute)
                        {
                            message = "Die Eigenschaft " + string.Format("{0} hätte nicht frei bleiben dürfen", props[i]); 
                        }
                        else if (attr is StringLengthAttribute)
                        {
                            message = "Die Eigenschaft " + string.Format("{0} hat eine ungültige Länge.", props[i]);
                        }

                        // Any failing validation aborts the whole SetProperty call with
                        // UnvalidSegmentException.
                        throw new UnvalidSegmentException(value.Name + " ist fehlerhaft. " + message);
                    }
                }
            }
        }


        /// <summary>
        /// Sets a value to a specfic property in this (child/concrete)Class
        /// depending on the index of the Annotation{PositionAttribute} on each property
        /// </summary>
        /// <param name="value"></param>
        /// <param name="index"></param>
        protected void SetProperty(ComponentText value, int index)
        {
            ValidateProperties(value);

            // Only a component with exactly one data element is mapped here; zero or several
            // elements leave every property untouched.
            if (value.DataElements.Length == 1)
            {
                PropertyInfo[] props = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                for (int i = 0; i < props.Length; i++)
                {
                    Attribute attr = props[i].GetCustomAttribute(typeof(PositionAttribute));
                    if (attr != null && attr is PositionAttribute)
                    {
                        PositionAttribute pos = attr as PositionAttribute;
                        if (pos != null && pos.Pos == index + 1)
                        {
                            PropertyInfo prop = props[i];
                            SetValue(props[i], value.DataElements[0]);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a value to a specfic property in this (child/concrete)Class
        /// depending on the index of the Annotation{PositionAttribute} on each property.
        /// But it first checks the inner Properties of the specific property
        /// </summary>
        /// <param name="value"></param>
        /// <param name="classInfo"></param>
        protected void SetProperty<T>(ComponentText value, ref T classInfo)
        {
            // j runs from 1 to DataElements.Length so it lines up with the one-based positions;
            // data element j-1 goes to the property marked Position(j).
            for (int j = 1; j < value.DataElements.Length + 1; j++)
            {
                PropertyInfo[] props = classInfo.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                for (int i = 0; i < props.Length; i++)
                {
                    Attribute attr = props[i].GetCustomAttribute(typeof(PositionAttribute));
                    if (attr != null && attr is PositionAttribute)
                    {
                        PositionAttribute pos = attr as PositionAttribute;
                        if (pos != null && pos.Pos == j)
                        {
                            PropertyInfo prop = props[i];
                            SetValue(props[i], value.DataElements[j - 1], classInfo);
                            // break only leaves the property search, so the outer loop still moves
                            // on to the next data element; elements with no matching position are
                            // skipped.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When t is null the target is this segment; the generic SetProperty passes classInfo to
        /// write into a nested object instead.
        /// </summary>
        private void SetValue(PropertyInfo prop, object value, object t = null)
        {
            if (t == null) t = this;
            TypeCode tc = Type.GetTypeCode(prop.PropertyType);

            switch (tc)
            {
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    // All signed integer kinds are parsed as Int64 and converted to the property's
                    // own type; values beyond that type's range are skipped and the property keeps
                    // its old value.
                    long val = 0;
                    // A value that does not parse as a number is ignored silently rather than
                    // reported.
                    if (Int64.TryParse(value.ToString(), out val))
                    {
                        try { prop.SetValue(t, Convert.ChangeType(val, prop.PropertyType)); }
                        catch (OverflowException) { }
                    }
                    break;

                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    // Likewise all unsigned kinds are parsed as ulong and converted to the
                    // property's own type; values beyond that type's range are skipped.
                    ulong uintVal = 0;
                    if (ulong.TryParse(value.ToString(), out uintVal))
                    {
                        try { prop.SetValue(t, Convert.ChangeType(uintVal, prop.PropertyType)); }
                        catch (OverflowException) { }
                    }
                    break;

                case TypeCode.String:
                    prop.SetValue(t, value);
                    break;

                // For every other type the raw object is assigned as it is, so its runtime type
                // must already fit the property.
                default:
                    prop.SetValue(t, value);
                    break;
            }
        }

        /// <summary>
        /// Returns the value of the Segment in a human readable form
        /// </summary>
        /// <returns></returns>
        internal virtual object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }
    }
}
