/*
 * A named default value with its description and format; Filter adds each one under its Name.
 */
using System;

namespace TORDABEX.Common.Entities.Presentation
{
    [Serializable]
    public class InputItem
    {
        public string Name;
        public string Description;
        public object Value;
        public string Format;
    }
}
