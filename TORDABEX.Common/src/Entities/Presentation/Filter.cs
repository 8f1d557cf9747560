/*
 * A named filter that runs its Snippet through Globals.ExecuteCode over a typed list. Inputs are
 * assembled from caller values, DataInputs and Arguments, the items are passed under ItemsKey,
 * errors the snippet reports are logged as warnings, and the filtered list is returned.
 */
using System;
using System.Collections.Generic;

namespace TORDABEX.Common.Entities.Presentation
{
    [Serializable]
    public class Filter
    {
        public string Name;
        public string Description;
        public List<InputItem> DataInputs = new List<InputItem>();
        public Dictionary<string, object> Arguments = new Dictionary<string, object>();
        public string Snippet;
        public string ItemsKey = "Items";
        public List<string> ApplicableTypes = new List<string>();
        public string Tags;

        public List<T> ApplyTo<T>(List<T> items, Dictionary<string, object> inputs = null)
        {
            if (inputs == null)
            {
                inputs = new Dictionary<string, object>();
            }
            else
            {
                // Copied so the caller's dictionary is never modified when defaults and items are
                // added.
                var given = inputs;
                inputs = new Dictionary<string, object>();
                foreach(var input in given)
                {
                    if(!inputs.ContainsKey(input.Key))
                        inputs.Add(input.Key,input.Value);
                }
            }

            // The first source to supply a key wins. If the caller passes "max"=5 and a DataInput
            // also has "max", 5 is kept; Arguments fill only keys still missing.
            foreach (var input in DataInputs)
            {
                if (!inputs.ContainsKey(input.Name))
                    inputs.Add(input.Name, input.Value);
            }

            foreach (var arg in Arguments)
            {
                if (!inputs.ContainsKey(arg.Key))
                    inputs.Add(arg.Key, arg.Value);
            }

            // Always overwritten, so a caller or default value under ItemsKey is replaced by the
            // list.
            inputs[ItemsKey] = items;

            var result = Globals.ExecuteCode(Snippet, inputs);

            // The ERRORS entry must be a List<string>; any other type makes the cast throw.
            if (result.ContainsKey("ERRORS"))
            {
                foreach(var error in (List<string>)result["ERRORS"])
                {
                    Utils.Log.Logger.LogWarning(GetType(), error);
                }
            }

            // When the snippet returns no items, the same list instance passed in comes back.
            if (!result.ContainsKey(ItemsKey))
                return (List<T>)inputs[ItemsKey];


            // Each element is bound at run time to List<T>.Add, so an element not convertible to T
            // throws there.
            dynamic res = result[ItemsKey];
            var list = new List<T>();
            foreach (var item in res)
                list.Add(item);
            return list;
        }
    }
}
