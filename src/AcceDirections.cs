/// <summary>
/// Four directions plus none; none is -1, so up through left are 0 to 3.
/// </summary>
public enum AcceDirections 
	 {
		none = -1,
		up, right, down, left
	}
