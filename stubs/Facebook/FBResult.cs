// Stand-in for the Facebook SDK's call result: the response text, and an error when the call failed.
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }

	public string Error { get; private set; }
}
