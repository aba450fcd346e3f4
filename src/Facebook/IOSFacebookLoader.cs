/*
 * Loader whose fb property returns the IOSFacebook component from FBComponentFactory and adds a
 * new one when none exists.
 */
using UnityEngine;
namespace Facebook
{
    public class IOSFacebookLoader : FB.CompiledFacebookLoader
    {

        protected override IFacebook fb
        {
            get
            {
                return FBComponentFactory.GetComponent<IOSFacebook>(IfNotExist.AddNew);
            }
        }
    }
}
