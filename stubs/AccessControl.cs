// Stand-in for the HttpNamespaceManager library's access control types: a descriptor reads as SDDL.
using System.Collections.Generic;
using System.Security.Principal;

namespace HttpNamespaceManager.Lib.AccessControl
{
    public enum WELL_KNOWN_SID_TYPE
    {
        WinBuiltinUsersSid = WellKnownSidType.BuiltinUsersSid
    }

    public enum AceType
    {
        AccessAllowed
    }

    public enum AceRights
    {
        GenericExecute
    }

    public class SecurityIdentity
    {
        string sid;

        public static SecurityIdentity SecurityIdentityFromWellKnownSid(WELL_KNOWN_SID_TYPE sidType)
        {
            return new SecurityIdentity { sid = new SecurityIdentifier((WellKnownSidType)sidType, null).Value };
        }

        public override string ToString()
        {
            return sid;
        }
    }

    public class AccessControlEntry
    {
        // SDDL codes; GenericExecute is the right to listen.
        static readonly string[] aceTypeCodes = { "A" };
        static readonly string[] aceRightCodes = { "GX" };
        SecurityIdentity identity;
        string rights = "";

        public AccessControlEntry(SecurityIdentity identity)
        {
            this.identity = identity;
        }

        public AceType AceType { get; set; }

        public void Add(AceRights right)
        {
            rights += aceRightCodes[(int)right];
        }

        public override string ToString()
        {
            return "(" + aceTypeCodes[(int)AceType] + ";;" + rights + ";;;" + identity + ")";
        }
    }

    public class AccessControlList : List<AccessControlEntry>
    {
    }

    public class SecurityDescriptor
    {
        public AccessControlList DACL { get; set; }

        public override string ToString()
        {
            return "D:" + string.Concat(DACL);
        }
    }
}
