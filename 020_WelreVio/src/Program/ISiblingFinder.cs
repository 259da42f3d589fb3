namespace WelreVio.Program
{
	/// <summary>
	/// Interface defining item, that could find sibling object in specified cloned model. 
	/// </summary>
	/// <typeparam name="T">Type, that could be found.</typeparam>
	public interface ISiblingFinder<T>
    {
        /// <summary>
        /// Gets sibling of this object. O(1).
        /// </summary>
        /// <param name="clonedModel">Cloned model to search in.</param>
        T FindSibling(ProgramModel clonedModel);

        /// <summary>
        /// Gets parent program. O(1)
        /// </summary>
        ProgramModel ParentProgram { get; }
    }
}
