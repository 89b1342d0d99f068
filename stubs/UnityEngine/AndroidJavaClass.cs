// Stand-in for the Android ad class com.mygame.pupucar.AdsStart, an ad service that is not rebuilt
// here: a call only prints "className.method" through Debug.Log.
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string className;
        public AndroidJavaClass(string className) => this.className = className;
        public void CallStatic(string methodName, params object[] args) => Debug.Log(className + "." + methodName);
    }
}
