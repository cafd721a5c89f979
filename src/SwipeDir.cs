/// <summary>
/// Swipe direction; none is -1, so up through left are 0 to 3.
/// </summary>
public enum SwipeDir
	{
		none = -1,
		up, right, down, left
	}
