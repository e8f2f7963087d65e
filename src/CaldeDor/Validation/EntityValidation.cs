using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CaldeDor.Exceptions;

namespace CaldeDor.Validation {
  /// <summary>
  /// Guard helpers for business class validation.
  /// </summary>
  internal class NamespaceDoc { }

  /// <summary>
  /// Exception raised when entity validation fails.
  /// </summary>
  public class DraririxValidationException : DraririxException {
    public Dictionary<string, string> Errors { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DraririxValidationException"/> class
    /// with a specified error message and <see cref="EntityValidationResult"/>.
    /// </summary>
    /// <param name="message">
    /// A message that describes the error.
    /// </param>
    /// <param name="validationResult"><see cref="EntityValidationResult"/>.</param>
    public DraririxValidationException(string message, EntityValidationResult validationResult) : base(message) {
      if (validationResult != null) {
        Errors = validationResult.GetErrors();
      }
    }
  }

  public class EntityValidator<T> where T : class {
    public EntityValidationResult Validate(T entity) {
           List<ValidationResult> validationList = new List<ValidationResult>();

           ValidationContext context = new ValidationContext(entity, null, null);

           Validator.TryValidateObject(entity, context, validationList, true);
           
           return new EntityValidationResult(validationList);
    }
  }
}
