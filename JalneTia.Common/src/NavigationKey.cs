namespace JalneTia
{
    /// <summary>
    /// The NavigationItem each corresponding to a tab page, when setting the current NavigationItem of a JalneTia.NavigationPage(JalneTia.MenuAppPage),
    /// it will be set to the page corresponding to the JalneTia.MenuAppPage.NavigationData association.
    /// </summary>
    public enum NavigationKey
    {
        /// <summary>
        /// Zero-based values in tab order; adding keys before Unspecified shifts its number.
        /// </summary>
        Dashboard,

        Jobs,

        Enquiries,

        Map,

        Invoices,

        Estimates,

        Purchases,

        Scheduler,

        Timesheets,

        Customers,

        Connect,

        Settings,

        Help,

        /// <summary>
        /// Unspecified NavigationKey. Corresponding to a page in JalneTia.MenuAppPage.NavigationData associated to a null Page.
        /// </summary>
        Unspecified,
    }
}
