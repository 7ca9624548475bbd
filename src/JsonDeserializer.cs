/*
 * Parses the online level index JSON into OnlineData with Json.NET.
 */
using Newtonsoft.Json;

public class JsonDeserializer
{
    public static OnlineData DeserializeOnlineData(string jsonString)
    {
        return JsonConvert.DeserializeObject<OnlineData>(jsonString);
    }
}
