namespace WelreVio.Program
{
	/// <summary>
	/// Defines access to global parameters:
	/// 	<list type="bullet">
	/// 		<item>Public</item>
	/// 		<item>Private</item>
	/// 	</list>
	/// </summary>
	public enum GlobalParameterAccess
    {
        /// <summary>
        /// Whether a global parameter is public or private.
        /// </summary>
        Public,
        Private
    }
}
