/*
 * Supplies the iOS Facebook implementation to the shared compiled loader by overriding its fb
 * property.
 */
namespace Facebook {
    public class IOSFacebookLoader : FB.CompiledFacebookLoader {

        protected override IFacebook fb {
            get { return FBComponentFactory.GetComponent<IOSFacebook> (FBComponentFactory.IfNotExist.AddNew); }
        }
    }
}
