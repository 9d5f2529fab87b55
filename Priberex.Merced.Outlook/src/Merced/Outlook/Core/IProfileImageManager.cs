using System;
using System.Collections.Generic;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Represents the interface of a profile image
    /// manager. A profile image manager keeps track of
    /// which profile image for an individual contact is
    /// currently displayed (by source), as well as which
    /// ones the user has requested to exclude (i.e. because
    /// he/she dislikes them).
    ///
    /// Save is called internally, no need to call it.
    /// </summary>
	public interface IProfileImageManager: IDisposable
	{
	    /// <summary>
	    /// Personal identifiers are keyed by person ID; callers need not call any save method.
	    /// </summary>
	    ProfileSource GetCurrentSource(string personId);
	    void SetCurrentSource(string personId, ProfileSource source);

	    IEnumerable<ProfileSource> GetExcludedSources(string personId);
	    void SetExcludedSource(string personId, ProfileSource source);

	    /// <summary>
	    /// Marks the currently displayed source as excluded so another source can be chosen for
	    /// that person.
	    /// </summary>
	    void ExcludeCurrentSource(string personId);
	    bool IsSourceExcluded(string personId, ProfileSource source);

	    /// <summary>
	    /// Clears all stored current and excluded sources.
	    /// </summary>
	    void Wipe();
	}
}
