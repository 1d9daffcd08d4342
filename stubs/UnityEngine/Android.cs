// Stand-in for the engine (UnityEngine): its bridge to Android's Java classes. The device is not
// rebuilt: the activity answers isGooglePlayConnected from a device setting.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        // Not the engine's: the device's Play connection, which the example or a test may turn off.
        public static bool googlePlayConnected = true;

        public T Call<T>(string methodName)
        {
            if (methodName != "isGooglePlayConnected")
            {
                throw new System.MissingMethodException(methodName);
            }
            return (T)(object)googlePlayConnected;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            if (fieldName != "currentActivity")
            {
                throw new System.MissingFieldException(fieldName);
            }
            return new T();
        }
    }
}
