namespace Vision.Common.Enums {
	/// <summary>
	/// Tag names as constants of PropTag; the _X names are the Unicode (PT_UNICODE) forms.
	/// </summary>
	public static class PropTags{
		public const PropTag PR_ENTRYID				= PropTag.PR_ENTRYID;
		public const PropTag PR_SOURCE_KEY			= PropTag.PR_SOURCE_KEY;
		public const PropTag PR_CHANGE_KEY			= PropTag.PR_CHANGE_KEY;
		public const PropTag PR_CREATION_TIME		= PropTag.PR_CREATION_TIME;
		public const PropTag PR_DISPLAY_NAME		= PropTag.PR_DISPLAY_NAME;
		public const PropTag PR_DISPLAY_NAME_X		= PropTag.PR_DISPLAY_NAME_W;
		public const PropTag PR_SUBJECT				= PropTag.PR_SUBJECT;
		public const PropTag PR_SUBJECT_X			= PropTag.PR_SUBJECT_W;
		public const PropTag PR_MESSAGE_CLASS		= PropTag.PR_MESSAGE_CLASS;
		public const PropTag PR_MESSAGE_CLASS_X		= PropTag.PR_MESSAGE_CLASS_W;
	}
}
