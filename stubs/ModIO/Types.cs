// Stand-in for the mod hosting service's Unity plug-in: the value types its callers use.
using UnityEngine;

namespace ModIO
{
    /// <summary>Outcome of a service call. A failure carries a message.</summary>
    public class Result
    {
        internal const int Ok = 0, Failed = 1, InvalidSecurityCode = 2;
        internal readonly int code;
        public readonly string message;

        internal Result(int code, string message) { this.code = code; this.message = message; }

        public bool Succeeded() => code == Ok;
        public bool IsInvalidSecurityCode() => code == InvalidSecurityCode;
        public override string ToString() => Succeeded() ? "Success" : "Failed: " + message;
    }

    public class ResultAnd<T>
    {
        public Result result;
        public T value;
    }

    public class UserProfile
    {
        public string username;
    }

    /// <summary>
    /// Empty in this stub, while the plug-in's TermsHash carries a hash string of the terms it was
    /// made from.
    /// </summary>
    public struct TermsHash { }

    public class TermsOfUseLink
    {
        public string name;
        public string url;
    }

    public class TermsOfUse
    {
        public string termsOfUse;
        public TermsOfUseLink[] links;
        public TermsHash hash;
    }

    public enum UserPortal { Steam }

    public enum AuthenticationServiceProvider { Steam }

    /// <summary>Allows one CreateModProfile call.</summary>
    public class CreationToken
    {
        internal bool used;
    }

    public struct ModId
    {
        public long id;
        public ModId(long id) { this.id = id; }
    }

    public class ModProfileDetails
    {
        public ModId? modId;
        public string name;
        public string summary;
        public Texture2D logo;
    }

    public class ModfileDetails
    {
        public ModId? modId;
        public string directory;
        public string version;
    }
}
