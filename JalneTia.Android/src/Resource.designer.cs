namespace JalneTia;
public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant {
}
