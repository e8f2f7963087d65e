/*
 * Holds the data-annotation errors from validating one entity and groups them by member for
 * display.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CaldeDor.Validation
{
    public class EntityValidationResult
    {
        /// <summary>
        /// The list passed to the constructor is stored as it is, so later changes to it also
        /// change this result.
        /// </summary>
        public IList<ValidationResult> Errors { get; private set; }
        public bool HasError { get { return Errors.Count > 0; } }


        /// <summary>
        /// A null argument becomes an empty list, so Errors is never null and HasError never
        /// throws.
        /// </summary>
        public EntityValidationResult(IList<ValidationResult> errors = null)
        {
            Errors = errors ?? new List<ValidationResult>();
        }

        /// <summary>
        /// Example: errors "Too short" and "Required" on Name, plus an entity-level error "Bad",
        /// give {"Name": "Too short Required", "": "Bad"}.
        /// </summary>
        public Dictionary<string, string> GetErrors()
        {
            // Errors of one member are joined; an error of the whole entity has the key "".
            return Errors.GroupBy(vr => vr.MemberNames.FirstOrDefault() ?? string.Empty)
                .ToDictionary(g => g.Key, g => string.Join(" ", g.Select(vr => vr.ErrorMessage)));
        }
    }
}
