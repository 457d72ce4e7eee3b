// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject and the game's Android plugin (currentActivity):
// billing answers through UnitySendMessage to GameRoot and the store always answers unpaid.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Only currentActivity gives a value here; Unity's GetStatic reads any named static field
        /// of the Java class.
        /// </summary>
        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject();
            return default(T);
        }

        public void Call(string method, params object[] args)
        {
            switch (method)
            {
                case "initIAB":
                    Player.UnitySendMessage("GameRoot", "InitIAPCallback", (string)args[1]);
                    Player.UnitySendMessage("GameRoot", "QueryInventoryFinish", string.Empty);
                    break;
                case "buy":
                    Player.UnitySendMessage("GameRoot", "BuyFail", " (store stand-in: not paid)");
                    break;
                case "consumeProduct":
                case "share":
                    Debug.Log("AndroidPlugin " + method + ": " + string.Join(", ", args));
                    break;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
