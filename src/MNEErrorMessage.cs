	/// <summary>
	/// Wraps an error code together with its text, which is the enum name from ToString; for
	/// example, MNEErrorCode.NONE gives "NONE". Both values are exposed read-only after
	/// construction.
	/// </summary>
	public class MNEErrorMessage
	{
		MNEErrorCode code = MNEErrorCode.NONE;
		string msg = string.Empty;
		public MNEErrorMessage (MNEErrorCode code_)
		{
			msg = code_.ToString();
			code = code_;
		}

		public string Error {
			get {
				return msg;
			}
		}

		public MNEErrorCode Code {
			get {
				return code;
			}
		}
	}
