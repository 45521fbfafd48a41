// Stand-in for the Facebook SDK (namespace Facebook: FB, FBResult, FacebookDelegate, InitDelegate): a sign-in that
// is never signed in. Init calls back, PublishInstall answers, Login answers with an error.
namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate(FBResult result);

	public class FBResult
	{
		public FBResult(string text, string error) { Text = text; Error = error; }

		public string Text { get; private set; }
		public string Error { get; private set; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return false; } }

		public static string UserId { get { return ""; } }

		public static void Init(InitDelegate onInitComplete)
		{
			if (onInitComplete != null) onInitComplete();
		}

		public static void PublishInstall(FacebookDelegate callback)
		{
			if (callback != null) callback(new FBResult("{}", null));
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			if (callback != null) callback(new FBResult("", "Not signed in"));
		}
	}
}
