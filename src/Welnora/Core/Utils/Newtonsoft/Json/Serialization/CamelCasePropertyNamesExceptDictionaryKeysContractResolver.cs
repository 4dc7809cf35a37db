/*
 * Produces camelCase property names like its base resolver but leaves dictionary keys exactly as
 * written. The property PlayerOne becomes "playerOne", while a dictionary key "PlayerOne" stays
 * "PlayerOne".
 */
using Newtonsoft.Json.Serialization;
using System;

namespace Welnora.Core.Utils.Newtonsoft.Json.Serialization
{
    public class CamelCasePropertyNamesExceptDictionaryKeysContractResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            var contract = base.CreateDictionaryContract(objectType);

            contract.PropertyNameResolver = (propertyName) => {
                return propertyName;
            };

            return contract;
        }
    }
}
