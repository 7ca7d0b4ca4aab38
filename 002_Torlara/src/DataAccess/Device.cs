/*
 * Supplies two values sent with ad requests: a comma-joined list of package-style strings and a
 * per-device identifier. GetAllAsString builds its text from GetAllAsArray, which returns the same
 * fixed three entries whatever doRefresh is.
 */
using System.Text;
using UnityEngine;

namespace Torlara.DataAccess
{
    class Device
    {
        static AndroidJavaClass up;
        static AndroidJavaObject ca;
        static AndroidJavaObject packageManager;
        static AndroidJavaObject appList;
        static AndroidJavaObject appInfo;
        static bool isInit= false;

        public static string[] GetAllAsArray(bool doRefresh = false)
        {
            string[] output = new string[] { "com.dev1.game1.dummy", "com.dev2.game2.dummy", "com.dev3.game3.dummy" };

            return output;
        }

        public static string GetAllAsString(bool doRefresh = false)
        {
            var arr = GetAllAsArray(doRefresh);

            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < arr.Length; i++)
            {
                stringBuilder.Append(arr[i]);
                stringBuilder.Append(",");
            }
            // Drops the comma left after the last entry, so entries a, b and c become "a,b,c".
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            return stringBuilder.ToString();
        }

        public static string GetDeviceIdentifier()
        {
            string id;

            // Editor platforms get a fixed placeholder, Android and iOS use Unity's device
            // identifier, and any other platform gets a separate placeholder.
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                id = "dummyIdentifier";
            }
            else
            if (Application.platform == RuntimePlatform.Android)
                id = SystemInfo.deviceUniqueIdentifier;
            else
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                id = SystemInfo.deviceUniqueIdentifier;
            else
                id = "unknownIdentifier";

            return id;
        }
    }
}
