/*
 * Static holder for shared literals, loaded from literales.json when the type is first
 * initialized.
 */
using Newtonsoft.Json;
namespace TORDABEX.Common.Entities
{
    public static class My
    {
        public static Literals Literal = new Literals("literales.json");
    }
}
