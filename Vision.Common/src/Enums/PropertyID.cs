namespace Vision.Common.Enums {
	/// <summary>
	/// Attachment properties by their tags, for callers that cast them to PropTag.
	/// </summary>
	public enum PropertyID:uint{
		PR_ATTACH_NUM					=		PropTag.PR_ATTACH_NUM,
		PR_RENDERING_POSITION			=		PropTag.PR_RENDERING_POSITION,
		PR_ATTACH_CONTENT_LOCATION		=		PropTag.PR_ATTACH_CONTENT_LOCATION,
		PR_ATTACH_CONTENT_ID			=		PropTag.PR_ATTACH_CONTENT_ID,
		PR_DISPLAY_NAME					=		PropTag.PR_DISPLAY_NAME,
		PR_ATTACH_METHOD				=		PropTag.PR_ATTACH_METHOD,
		PR_RENDERING					=		0x37090102,
	}
}
