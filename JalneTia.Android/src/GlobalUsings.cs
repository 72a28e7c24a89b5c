// The Android namespaces that the head's files use without naming them (the original head project imported them for every file).
global using Android.Content;
global using Android.Runtime;
global using IAttributeSet = Android.Util.IAttributeSet;
global using Android.Views;
global using Android.Widget;
global using Google.Android.Material.FloatingActionButton;
