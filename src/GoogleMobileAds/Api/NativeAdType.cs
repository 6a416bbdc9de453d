namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Ad type for which the native ad needs to be constructed.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The only kind. It pairs with the OnCustomNativeTemplateAdLoaded event.
        /// </summary>
        CustomTemplate,
    }
}
