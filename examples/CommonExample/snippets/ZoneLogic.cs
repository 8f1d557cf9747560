// Compiled at run time by Globals.LoadSnippetsFromFile.
using System.Collections.Generic;
using Newtonsoft.Json;
using TORDABEX.Common.Entities;

public static class ZoneLogic
{
    /// <summary>
    /// Parser Get: the JSON text of the source file as a dictionary of zones.
    /// </summary>
    public static Generic Read(Generic input)
    {
        return new Generic().Add("zones", JsonConvert.DeserializeObject<Dictionary<string, string>>((string)input["data"]));
    }

    /// <summary>
    /// Parser Set: the zones as JSON text to write back.
    /// </summary>
    public static Generic Write(Generic input)
    {
        return new Generic().Add("data", JsonConvert.SerializeObject(input["zones"]));
    }

    /// <summary>
    /// Communicator logic: the texts to answer.
    /// </summary>
    public static Generic Status(Generic input)
    {
        return new Generic().Add("response", "2 ZONES OK");
    }
}
