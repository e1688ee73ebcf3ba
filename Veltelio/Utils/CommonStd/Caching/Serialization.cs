/*
 * Converts objects to and from UTF-8 JSON bytes with Newtonsoft.Json;
 * MemoryDistributedCacheProvider stores values in this form and reads them back.
 */
using System.Text;
using Newtonsoft.Json;

namespace Veltelio.Utils.CommonStd.Caching;

public static class Serialization
{
    public static byte[] ToByteArray(this object obj)
    {
        // A null object gives a null array, not the bytes of the JSON text null.
        if (obj == null)
        {
            return null;
        }

        string jsonString = JsonConvert.SerializeObject(obj);

        return Encoding.UTF8.GetBytes(jsonString);
    }

    public static T FromByteArray<T>(this byte[] byteArray) where T : class
    {
        if (byteArray == null)
        {
            return default(T);
        }
        string retrieveString = Encoding.UTF8.GetString(byteArray);
        return JsonConvert.DeserializeObject<T>(retrieveString);
    }

    public static T? FromByteArrayNullable<T>(this byte[] byteArray) where T : struct
    {
        if (byteArray == null)
        {
            return default(T?);
        }
        string retrieveString = Encoding.UTF8.GetString(byteArray);
        // The deserialized T converts implicitly to T?, so here only a null array yields null.
        return JsonConvert.DeserializeObject<T>(retrieveString);
    }
}
