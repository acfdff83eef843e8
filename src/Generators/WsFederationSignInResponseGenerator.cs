/*
 * Turns a validated sign-in into the page that posts a signed SAML token to the relying party. The
 * user's claims are mapped to WS-Federation claim types and joined by the name identifier; the
 * token is signed with the key service's key under the relying party's (or default) algorithms,
 * lives for the client's token lifetime, and travels in a WS-Trust 1.3
 * RequestSecurityTokenResponseCollection as wresult.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Tokens.Saml;
using Microsoft.IdentityModel.Tokens.Saml2;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Validation;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Default WS-Federation sign-in response generator
/// </summary>
public class WsFederationSignInResponseGenerator : IWsFederationSignInResponseGenerator
{
    /// <summary>
    /// The WS-Trust namespace names the response elements and also serves as the prefix of the
    /// RequestType and KeyType values, which end in /Issue and /Bearer.
    /// </summary>
    private const string WsTrustNamespace = "http://docs.oasis-open.org/ws-sx/ws-trust/200512";
    private const string WsUtilityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
    private const string WsPolicyNamespace = "http://schemas.xmlsoap.org/ws/2004/09/policy";
    private const string WsAddressingNamespace = "http://www.w3.org/2005/08/addressing";
    /// <summary>
    /// The authentication context is used only when the chosen handler is a SAML 2.0 handler; SAML
    /// 1.1 tokens use SamlConstants.UnspecifiedAuthenticationMethod instead.
    /// </summary>
    private const string Saml2UnspecifiedAuthenticationContext = "urn:oasis:names:tc:SAML:2.0:ac:classes:unspecified";

    private readonly IWsFederationClaimsService claimsService;
    private readonly IWsFederationNameIdGenerator nameIdGenerator;
    private readonly IWsFederationKeyService keyService;
    private readonly IDateTimeService dateTimeService;
    private readonly ISecurityTokenHandlerFactory tokenHandlerFactory;
    private readonly IWsFederationBindingService bindingService;
    private readonly WsFederationOptions options;

    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationSignInResponseGenerator"/> class.
    /// </summary>
    public WsFederationSignInResponseGenerator(
        IWsFederationClaimsService claimsService,
        IWsFederationNameIdGenerator nameIdGenerator,
        IWsFederationKeyService keyService,
        IDateTimeService dateTimeService,
        ISecurityTokenHandlerFactory tokenHandlerFactory,
        IWsFederationBindingService bindingService,
        WsFederationOptions options)
    {
        this.claimsService = claimsService;
        this.nameIdGenerator = nameIdGenerator;
        this.keyService = keyService;
        this.dateTimeService = dateTimeService;
        this.tokenHandlerFactory = tokenHandlerFactory;
        this.bindingService = bindingService;
        this.options = options;
    }

    /// <summary>
    /// Creates the sign-in response; a subject without a sub claim gives an error response.
    /// </summary>
    public async Task<GeneratedPostMessage> CreatePostResponse(ValidatedWsFederationMessage request, string issuerUri)
    {
        // A null subject, or a missing or blank sub claim, returns an error response before the
        // claims service or the key service is called; the endpoint then turns it into an error
        // redirect.
        var subjectId = request.Subject?.FindFirst("sub")?.Value;
        if (string.IsNullOrWhiteSpace(subjectId))
        {
            return new GeneratedPostMessage { Error = "invalid_subject", ErrorDescription = "The user has no sub claim" };
        }

        var relyingParty = request.RelyingParty;
        var userClaims = await this.claimsService.GetUserClaims(request.Subject, request.Client);
        // When the relying party has a claim mapping, that mapping replaces the default one
        // entirely rather than being merged with it; a null relying party uses the defaults.
        var claims = this.claimsService.MapToWsFederationClaims(relyingParty?.ClaimMapping ?? this.options.DefaultClaimMapping, userClaims).ToList();
        // The name identifier is appended after the mapped claims, with the relying party's format
        // taking precedence over the default one.
        claims.Add(await this.nameIdGenerator.GenerateNameId(subjectId, userClaims, this.options.DefaultSamlNameIdentifierFormat, relyingParty?.SamlNameIdentifierFormat));

        // One timestamp feeds IssuedAt, NotBefore, the expiry and the authentication instant, so
        // they all agree. With now at 12:00:00 and a TokenLifetime of 3600, Expires is 13:00:00.
        var now = this.dateTimeService.GetCurrentUtcDateTime();
        var tokenType = relyingParty?.TokenType ?? this.options.DefaultTokenType;
        var handler = this.tokenHandlerFactory.CreateHandler(tokenType);
        // Only the key is taken from the key service; the algorithms are chosen per relying party,
        // with the options as fallback.
        var signingCredentials = await this.keyService.GetSigningCredentials();
        var descriptor = new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity(claims),
            Issuer = issuerUri,
            Audience = request.Message.Wtrealm,
            IssuedAt = now,
            NotBefore = now,
            Expires = now.AddSeconds(request.Client.TokenLifetime),
            SigningCredentials = new SigningCredentials(
                signingCredentials.Key,
                relyingParty?.SignatureAlgorithm ?? this.options.DefaultSignatureAlgorithm,
                relyingParty?.DigestAlgorithm ?? this.options.DefaultDigestAlgorithm)
        };

        // The SAML handlers make their authentication statement from the method and instant.
        var token = handler switch
        {
            Saml2SecurityTokenHandler saml2Handler => saml2Handler.CreateToken(descriptor, new Microsoft.IdentityModel.Tokens.Saml2.AuthenticationInformation(new Uri(Saml2UnspecifiedAuthenticationContext), now)),
            SamlSecurityTokenHandler samlHandler => samlHandler.CreateToken(descriptor, new Microsoft.IdentityModel.Tokens.Saml.AuthenticationInformation(new Uri(SamlConstants.UnspecifiedAuthenticationMethod), now)),
            _ => handler.CreateToken(descriptor)
        };

        // IssuerAddress becomes the form's post target, so the token goes to wreply, and wctx is
        // echoed back unchanged to the relying party.
        var message = new WsFederationMessage
        {
            IssuerAddress = request.Message.Wreply,
            Wa = WsFederationConstants.WsFederationActions.SignIn,
            Wresult = WriteResponseCollection(handler, token, tokenType, descriptor),
            Wctx = request.Message.Wctx
        };

        // The endpoint posts FormPostHtml to the browser; the message is returned alongside it.
        return new GeneratedPostMessage
        {
            Message = message,
            FormPostHtml = await this.bindingService.CreatePostBindingHtml(message)
        };
    }

    /// <summary>
    /// Builds the wresult XML: a response collection holding one response with the lifetime, the
    /// AppliesTo address, the token, its type, the request type and the key type.
    /// </summary>
    private static string WriteResponseCollection(SecurityTokenHandler handler, SecurityToken token, string tokenType, SecurityTokenDescriptor descriptor)
    {
        using var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
        // The XML declaration is omitted so that the string starts at the collection element.
        using (var writer = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            writer.WriteStartElement("trust", "RequestSecurityTokenResponseCollection", WsTrustNamespace);
            writer.WriteStartElement("trust", "RequestSecurityTokenResponse", WsTrustNamespace);

            writer.WriteStartElement("trust", "Lifetime", WsTrustNamespace);
            // IssuedAt and Expires are always set by CreatePostResponse, so .Value does not fail
            // here; both are written in UTC with a trailing Z.
            writer.WriteElementString("wsu", "Created", WsUtilityNamespace, XmlConvert.ToString(descriptor.IssuedAt.Value, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("wsu", "Expires", WsUtilityNamespace, XmlConvert.ToString(descriptor.Expires.Value, XmlDateTimeSerializationMode.Utc));
            writer.WriteEndElement();

            writer.WriteStartElement("wsp", "AppliesTo", WsPolicyNamespace);
            writer.WriteStartElement("wsa", "EndpointReference", WsAddressingNamespace);
            // The AppliesTo address repeats the token audience, which is the request's wtrealm.
            writer.WriteElementString("wsa", "Address", WsAddressingNamespace, descriptor.Audience);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("trust", "RequestedSecurityToken", WsTrustNamespace);
            // The handler serializes the token, already signed at creation, inside
            // RequestedSecurityToken.
            handler.WriteToken(writer, token);
            writer.WriteEndElement();

            writer.WriteElementString("trust", "TokenType", WsTrustNamespace, tokenType);
            writer.WriteElementString("trust", "RequestType", WsTrustNamespace, WsTrustNamespace + "/Issue");
            writer.WriteElementString("trust", "KeyType", WsTrustNamespace, WsTrustNamespace + "/Bearer");

            // These two end elements close the response and then the collection, matching the two
            // start elements at the top.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // The string is read only after the inner using block has disposed the XmlWriter, which
        // flushes the remaining output into the StringWriter.
        return stringWriter.ToString();
    }
}
