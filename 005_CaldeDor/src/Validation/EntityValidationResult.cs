using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CaldeDor.Validation
{
    public class EntityValidationResult
    {
        public IList<ValidationResult> Errors { get; private set; }
        public bool HasError { get { return Errors.Count > 0; } }


        public EntityValidationResult(IList<ValidationResult> errors = null)
        {
            Errors = errors ?? new List<ValidationResult>();
        }

        public Dictionary<string, string> GetErrors()
        {
            return Errors.ToDictionary(vr => vr.MemberNames.First(), vr => vr.ErrorMessage);
        }
    }
}
