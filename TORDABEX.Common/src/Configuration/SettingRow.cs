/*
 * Represents one property of a settings object as a row holding the owning object, its
 * PropertyInfo and type, the value and attributes captured when the row was built, and flags for
 * read-only, visible and complex. UpdateSetting converts an incoming value to the property's type
 * and writes it back to the owner by reflection. AddSetting appends to a list-valued property.
 * Sort orders rows by name, and Children holds nested rows.
 */
using System;
using System.Collections;
using System.Reflection;

namespace TORDABEX.Common.Configuration
{
    public class SettingRow
    {
        public SettingRow(object ownerOfTheProperty, PropertyInfo propertyInfo, Type propertyType, string propertyName, object propertyValue, Attribute[] attributes, bool isReadonly, bool visible, bool isComplex)
        {
            this.OwnerOfTheProperty = ownerOfTheProperty;
            this.PropertyInfo = propertyInfo;
            this.PropertyType = propertyType;
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
            this.Attributes = attributes;
            this.IsReadOnly = isReadonly;
            this.Visible = visible;
            this.IsComplex = isComplex;
        }

        public object OwnerOfTheProperty { get; set; }

        public PropertyInfo PropertyInfo { get; set; }
        public Type PropertyType { get; set; }
        public string PropertyName { get; set; }
        /// <summary>
        /// Captured when the row is built; UpdateSetting writes to the owner but does not refresh
        /// this field.
        /// </summary>
        public object PropertyValue { get; set; }
        public Attribute[] Attributes { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsComplex { get; set; }

        public bool Visible { get; set; }

        public SettingRowList Children { get; set; }

        /// <summary>
        /// Tests the stored value, not PropertyType, so the answer follows whatever PropertyValue
        /// currently holds.
        /// </summary>
        public bool IsEnum
        {
            get
            {
                if(this.PropertyValue is Enum)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Comparison for List.Sort: two unnamed rows are equal, an unnamed row sorts before a
        /// named one, and names compare with string.CompareTo, which uses the current culture.
        /// </summary>
        public static int Sort(SettingRow x, SettingRow y)
        {
            if (x.PropertyName == null && y.PropertyName == null)
            {
                return 0;
            }

            if (x.PropertyName == null)
            {
                return -1;
            }

            if (y.PropertyName == null)
            {
                return 1;
            }

            return x.PropertyName.CompareTo(y.PropertyName);
        }

        public void UpdateSetting(object newPropertyValue)
        {
            object typedValue;
            // Enum values arrive as text; non-string input fails the cast, unknown names make
            // Enum.Parse throw, and numeric text such as "2" also parses.
            if (this.PropertyType.IsEnum)
            {
                 typedValue = Enum.Parse(this.PropertyType, (string)newPropertyValue);
            }
            else
            {
                // Handles IConvertible values, such as "30" to int 30; a null value for a
                // value-type property throws InvalidCastException.
                typedValue = Convert.ChangeType(newPropertyValue, this.PropertyType);
            }

            this.PropertyInfo.SetValue(this.OwnerOfTheProperty, typedValue);
        }

        /// <summary>
        /// Works only when PropertyValue holds an IList, and name is used only in the error
        /// message; the item goes into the captured list object, which is the owner's own list when
        /// the getter returned it by reference.
        /// </summary>
        public void AddSetting(string name, object newPropertyValue)
        {
            var list = this.PropertyValue as IList;
            if(list == null)
            {
                throw new ArgumentException($"Setting '{name}' is not a IList");
            }
            list.Add(newPropertyValue);
        }
    }
}
