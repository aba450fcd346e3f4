// Stand-in for the Facebook SDK for Unity (global FB, namespace Facebook): sign-in is not rebuilt.
// Init calls back at once, nobody is ever logged in, Login calls back with an error, Logout and ActivateApp do nothing.
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate(FBResult result);

    public enum IfNotExist
    {
        AddNew
    }

    public interface IFacebook
    {
        bool IsLoggedIn { get; }
        string UserId { get; }
        string AccessToken { get; }
        void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse);
        void Login(string scope, FacebookDelegate callback);
        void Logout();
        void ActivateApp();
    }

    /// <summary>
    /// Finds a component on the SDK's own game object, adding the object and the component when missing.
    /// </summary>
    public class FBComponentFactory
    {
        private static GameObject mFacebookGameObject;

        public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
        {
            if (mFacebookGameObject == null)
                mFacebookGameObject = new GameObject("UnityFacebookSDKPlugin");
            T component = mFacebookGameObject.GetComponent<T>();
            if (component == null)
                component = mFacebookGameObject.AddComponent<T>();
            return component;
        }
    }

    /// <summary>
    /// The device side of the SDK: there is no Facebook app or account here, so no login ever succeeds.
    /// </summary>
    public class IOSFacebook : MonoBehaviour, IFacebook
    {
        public bool IsLoggedIn { get { return false; } }
        public string UserId { get { return ""; } }
        public string AccessToken { get { return ""; } }

        public void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            if (onInitComplete != null)
                onInitComplete();
        }

        public void Login(string scope, FacebookDelegate callback)
        {
            Debug.Log("FB.Login: Facebook sign-in is not available");
            if (callback != null)
                callback(new FBResult("", "Facebook sign-in is not available"));
        }

        public void Logout()
        {
        }

        public void ActivateApp()
        {
        }
    }
}

namespace Facebook.MiniJSON
{
    internal static class Json
    {
    }
}

/// <summary>
/// Result handed to a FacebookDelegate.
/// </summary>
public class FBResult
{
    public FBResult(string text, string error = null)
    {
        this.text = text;
        this.error = error;
    }

    public string text { get; private set; }
    public string error { get; private set; }
}

public sealed class FB
{
    private static Facebook.IFacebook facebook;

    private static Facebook.IFacebook Impl
    {
        get
        {
            if (facebook == null)
                facebook = Facebook.FBComponentFactory.GetComponent<Facebook.IOSFacebook>(Facebook.IfNotExist.AddNew);
            return facebook;
        }
    }

    public static bool IsLoggedIn { get { return facebook != null && facebook.IsLoggedIn; } }
    public static string UserId { get { return facebook != null ? facebook.UserId : ""; } }
    public static string AccessToken { get { return facebook != null ? facebook.AccessToken : ""; } }

    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        Impl.Init(onInitComplete, onHideUnity, authResponse);
    }

    public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
    {
        Impl.Login(scope, callback);
    }

    public static void Logout()
    {
        Impl.Logout();
    }

    public static void ActivateApp()
    {
        Impl.ActivateApp();
    }

    /// <summary>
    /// Loader component: on Start it hands the platform implementation to FB and removes itself.
    /// </summary>
    public abstract class CompiledFacebookLoader : MonoBehaviour
    {
        protected abstract Facebook.IFacebook fb { get; }

        void Start()
        {
            facebook = fb;
            Destroy(this);
        }
    }
}
