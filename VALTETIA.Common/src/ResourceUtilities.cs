/*
 * Turns enum values into display strings. GetEnumDescription reads the DescriptionAttribute on the
 * value's field and falls back to the value's name. FillListWithEnum applies this to every value
 * of T, in the order Enum.GetValues returns them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace VALTETIA.Common
{
    public static class ResourceUtilities
    {
        public static string GetEnumDescription(Enum enumVal)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])enumVal.GetType().GetField(enumVal.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes.Length > 0) ? attributes[0].Description : enumVal.ToString();
        }

        public static ArrayList FillListWithEnum<T>(T enumT)
        {
            ArrayList returnValue = new ArrayList();

            // The argument is used only for this null check and to infer T; its value doesn't
            // affect the list.
            if (enumT == null)
            {
                throw new ArgumentNullException("enumT");
            }
            
            foreach (T tVal in Enum.GetValues(typeof(T)))
            {
                returnValue.Add(ResourceUtilities.GetEnumDescription((Enum)Enum.ToObject(typeof(T), tVal)));
            }
            return returnValue;
            
        }
    }
}
