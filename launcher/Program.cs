// Does the Android host's part: points the app at the server (MINVENTORY_SERVER, default the
// server stand-in on 127.0.0.1:5080), keeps the run's data in a folder (first argument, else
// MINVENTORY_DATA, else ./appdata) and starts the launcher activity. What the app shows is
// printed; each line read from standard input answers the next dialog. Ends when input closes.
using System;
using Android.Host;

var server = Environment.GetEnvironmentVariable("MINVENTORY_SERVER") ?? "http://127.0.0.1:5080/service/";
if (!server.EndsWith("/")) server += "/";
mInventory.Keys.ServiceUrlInternet = server + "getdata.php";
mInventory.Keys.ServiceUrlInternetDebug = server + "test.php";

AndroidHost.DataFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("MINVENTORY_DATA") ?? "appdata";
Console.WriteLine($"mInventory on {server}, data in {System.IO.Path.GetFullPath(AndroidHost.DataFolder)}");
AndroidHost.Start(typeof(mInventory.Droid.SplashActivity));

string line;
while ((line = Console.ReadLine()) != null) AndroidHost.Answers.Enqueue(line);
AndroidHost.Stop();
