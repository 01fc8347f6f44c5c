/*
 * Extension methods on IGlobalVariables build absolute links from the configured root domain and
 * check its configuration by reflection, throwing on the first string property that is null or
 * empty.
 */
using System;
using System.Reflection;

namespace My.AppMain;

public static class GlobalVariablesExtensions
{
    public static string ToRootDomainHref(this IGlobalVariables globalVariables, string linkSuffix)
    {
        var returnVar = string.Empty;

        if (!string.IsNullOrEmpty(linkSuffix))
        {
            // Resolves by URI rules: a base without a trailing slash loses its last path segment,
            // and an absolute suffix replaces the base entirely.
            returnVar = new Uri(new Uri(globalVariables.DotComRootDomainURL), linkSuffix).ToString();
        }

        return returnVar;
    }

    public static bool IsConfigured(this IGlobalVariables globalVariables)
    {
        // Each check throws MissingFieldException on failure, so reaching the return means every
        // check passed.
        StringPropertiesHaveValue(globalVariables);
        StringPropertiesHaveValue(globalVariables.ContactInfo);
        StringPropertiesHaveValue(globalVariables.CorporateIdentity);

        return true;
    }

    private static bool StringPropertiesHaveValue(object obj)
    {
        foreach (var property in obj.GetType().GetProperties())
        {
            if (property.PropertyType == typeof(string) && String.IsNullOrEmpty((string)property!.GetValue(obj)!))
            {
                throw new MissingFieldException("GlobalVariables is missing a configuration value: " + property.Name);
            }
        }

        return true;
    }
}
