/*
 * Describes what a sign-in must do next with the user: nothing, a login, a custom step or an
 * error. Each factory sets at most one flag and None sets none, so callers test the flags in turn.
 * The private setters keep instances fixed after creation.
 */
using System;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Models the result of an interaction with the user
/// </summary>
public class WsFederationInteractionResponse
{
    /// <summary>
    /// Indicates if the user interaction result is a custom response
    /// </summary>
    public bool IsCustom { get; private set; }

    /// <summary>
    /// Indicates if the user interaction result is a login response
    /// </summary>
    public bool IsLogin { get; private set; }

    /// <summary>
    /// Indicates if the user interaction result is an error response
    /// </summary>
    public bool IsError { get; private set; }

    /// <summary>
    /// Error title
    /// </summary>
    public string ErrorMessage { get; private set; }

    /// <summary>
    /// Error description
    /// </summary>
    public string ErrorDescription { get; private set; }

    /// <summary>
    /// Creates a user interaction result that requires no interaction
    /// </summary>
    public static WsFederationInteractionResponse None() => new();

    /// <summary>
    /// Creates a login user interaction result
    /// </summary>
    public static WsFederationInteractionResponse Login() => new() { IsLogin = true };

    /// <summary>
    /// Creates a custom user interaction result
    /// </summary>
    public static WsFederationInteractionResponse Custom() => new() { IsCustom = true };

    /// <summary>
    /// Creates an error user interaction result
    /// </summary>
    public static WsFederationInteractionResponse Error(string message, string description = null)
    {
        // An error needs a title, so a null, empty or whitespace-only message throws
        // ArgumentNullException; the description may stay null.
        if (string.IsNullOrWhiteSpace(message))
        {
            throw new ArgumentNullException(nameof(message));
        }

        return new WsFederationInteractionResponse { IsError = true, ErrorMessage = message, ErrorDescription = description };
    }
}
