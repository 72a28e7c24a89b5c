namespace JalneTia
{
    /// <summary>
    /// Hands pages the services of the app's service provider.
    /// </summary>
    public class BaseServiceLocator
    {
        public virtual T GetService<T>() => AppContext.GetService<T>();
    }
}
