namespace ConUI
{
    /// <summary>How the client list of the client manager page is shown: icons or detail rows.</summary>
    public enum ListviewStyle
    {
        /// <summary>
        /// GridView is pinned to 0, so an unset ListviewStyle field or default(ListviewStyle) means
        /// the icon view.
        /// </summary>
        GridView = 0,
        DetailsView,
    }
}
