/*
 * Static shortcut that validates an entity and returns an EntityValidationResult.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldeDor.Validation
{
    public class ValidationHelper
    {
        public static EntityValidationResult ValidateEntity<T>(T entity) where T : class
        {
            // Each call creates a new validator; the class constraint limits T to reference types.
            var validator = new EntityValidator<T>();
            return validator.Validate(entity);
        }
    }
}
