/*
 * Turns a configuration object into a tree of SettingRow entries by reflection. AddSetting makes a
 * single leaf row for a property without ComplexConfigurationType. For a complex property it adds
 * a parent row and fills its Children by calling AddSetting on each public instance property the
 * type itself declares, so the recursion walks the object graph. A property marked with the list
 * variant of the attribute yields one parent row per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Collections;
using TORDABEX.Common.Configuration.Attributes;

namespace TORDABEX.Common.Configuration
{
    public class SettingRowList : List<SettingRow>
    {
        public void AddSetting(object objectOwnerOfProperty, PropertyInfo propertyInfo, object propertyValue)
        {
            var complexType = propertyInfo.GetCustomAttribute<ComplexConfigurationTypeAttribute>();
            if (complexType == null)
            {
                AddSimpleSetting(objectOwnerOfProperty, propertyInfo, propertyValue);
                return;
            }

            string propertyName = propertyInfo.Name;
            string propertyTypeName = propertyInfo.PropertyType.Name;

            if (complexType is ListComplexConfigurationTypeAttribute)
            {
                // A null list value produces no row, like a null complex value below.
                foreach (var item in (propertyValue as IEnumerable) ?? new object[0])
                {
                    var itemNameProperty = item.GetType().GetProperty("Name");
                    if(itemNameProperty != null)
                    {
                        // propertyName is not reset per item, so an item lacking a Name property
                        // reuses the previous item's name, or the property name for the first
                        // item.
                        propertyName = (string)itemNameProperty.GetValue(item);
                    }

                    AddComplexSetting(propertyInfo, item.GetType(), propertyName, propertyTypeName, item);
                }
            }
            else
            {
                if(propertyValue != null)
                {
                    AddComplexSetting(propertyInfo, propertyInfo.PropertyType, propertyName, propertyTypeName, propertyValue);
                }
            }
        }

        private void AddSimpleSetting(object objectOwnerOfProperty, PropertyInfo propertyInfo, object propertyValue)
        {
            var propertyName = propertyInfo.Name;
            var propertyAttributes = propertyInfo.GetCustomAttributes().ToArray();
            // When an attribute is missing, the row defaults to read-only and visible.
            bool isReadOnly = propertyInfo.GetCustomAttribute<ReadOnlyAttribute>()?.IsReadOnly ?? true;
            bool isVisible = propertyInfo.GetCustomAttribute<VisibleAttribute>()?.Visible ?? true;
            
            // The final false marks a leaf row; AddComplexSetting passes true.
            this.Add(new SettingRow(objectOwnerOfProperty, propertyInfo, propertyInfo.PropertyType, propertyName, propertyValue, propertyAttributes, isReadOnly, isVisible, false));
        }

        private void AddComplexSetting(PropertyInfo propertyInfo, Type propertyType, string propertyName, string propertyTypeName, object complexObject)
        {
            var propertyAttributes = propertyType.GetCustomAttributes().ToArray();
            // Complex rows are always read-only and visible, ignoring the property's ReadOnly and
            // Visible attributes, and take their attributes from the type rather than the
            // property.
            var row = new SettingRow(complexObject, propertyInfo, propertyType, propertyName, propertyTypeName, propertyAttributes, true, true, true);
            this.Add(row);

            // DeclaredOnly leaves out inherited properties, so members of a base class get no
            // rows.
            var subPropertiesInfo = propertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            row.Children = new SettingRowList();
            foreach (var subPropertyInfo in subPropertiesInfo)
            {
                var subPropertyValue = subPropertyInfo.GetValue(complexObject);
                // The complex object becomes the owner of each child row, and a null child value
                // of a complex type adds nothing.
                row.Children.AddSetting(complexObject, subPropertyInfo, subPropertyValue);
            }
        }
    }
}
