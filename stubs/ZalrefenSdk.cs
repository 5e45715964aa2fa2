// Stand-in for the maker's ad SDK, an ad service that is not rebuilt: it shows no ad and holds the
// two addresses the main menu opens.
using System;

public class ZalrefenSdk
{
    public static readonly ZalrefenSdk Instance = new ZalrefenSdk();

    public void ShowBanner() => Console.WriteLine("ZalrefenSdk.ShowBanner: stand-in, no ad shown");
    public string MoreFunURL() => "https://example.com/more-fun";
    public string RateUsURL() => "https://example.com/rate-us";
}
