/*
 * Key/value pair with its own Guid; Value can hold any object.
 */
namespace TORDABEX.Common.Entities
{
    public class Parameter : Guidable
    {
        public string Key;
        public object Value;
    }
}
