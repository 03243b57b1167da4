/// <summary>
/// Image sizes, request actions and request states, each implicitly numbered from 0.
/// </summary>
public enum FacebookProfileImageSize {
	large, 
	normal,
	small,
	square
}

public enum FBAppRequestActionType {
	Send,
	AskFor,
    Turn,
	Undefined,
}

public enum FBAppRequestState {
	Pending,
	Deleted
}
