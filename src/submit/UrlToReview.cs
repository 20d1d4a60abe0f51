/*
 * Holds the review URL and popup text that PopupWindow shows. The first group is the default, and
 * the ios6 group is used when GetiOSVersion is below 7.
 */
using UnityEngine;

namespace submit {
/// <summary>
/// Url to review.
/// </summary>
public class UrlToReview {
	public static string url = "market://details?id=example.android.memorygame";
// android
	public static string title       = "【きおくゲーム】";
	public static string mes         = "どこまで辿り着けましたか？\n記憶力を自慢しましょう\n(ーー；)．。oO";
	public static string yes     = "自慢する";
	public static string late    = "あとで";
	public static string no_forever = "次回以降\n表示しない";
	
// ios6
	public static string ios6Mes    = "どこまで辿り着けましたか？\n記憶力を自慢しましょう";
	public static string ios6Yes    = "自慢する";
	public static string ios6late   = "あとで";
	public static string ios6no_forever = "次回以降表示しない";
}
}
