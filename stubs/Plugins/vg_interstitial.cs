// Plain stand-in for the house-ads plug-in's settings (vg_interstitial). The house-ads server is not
// rebuilt: its address comes from the HOUSEADS_URL setting and points at this machine by default.
using System;

public static class vg_interstitial
{
	public static string GAndroidPushNotId = "push-sender";
	public static string GBundleId = "com.example.cargotruck";
	public static string houseadslink = Environment.GetEnvironmentVariable("HOUSEADS_URL") ?? "http://127.0.0.1:8080";
}
