using System;

namespace MapiAdminTest
{
    /// <summary>
    /// The settings of a deployment; each name is a key of the appSettings in OPH.exe.config.
    /// </summary>
    public enum SettingType
    {
        PlrVersion,
        KbLink,
        KbLinkPrimaryEmail,
        KbLinkCachedMode,
        OwaUrl,
        RpcHttpsServerFqdn,
        RpcHttpsCertSubjName,
        MailboxServerFqdn,
        InternalDomainFqdn,
        ProfileName,
        UserPrincipalName,
        UserSamAccountName,
        DomainNetbiosName,
        CompanyName,
        EnableCachedMode,
        SetProfileDefault
    }
}
