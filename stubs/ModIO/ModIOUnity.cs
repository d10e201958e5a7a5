// Stand-in for the mod hosting service's Unity plug-in: a small working replacement of the
// service that keeps its state in a local folder. Every call finishes at once (its task is
// already complete when returned).
//
// The folder is $MODIO_STANDIN_FOLDER, or <Application.persistentDataPath>/modio when that is
// unset or empty; it is read on every call. In it:
//   state.json               users, sessions (one per local user given to InitializeForUser:
//                            the signed-in user and the security code last sent), and mod
//                            profiles with their uploaded files; JSON
//   mailbox/<email>.txt      the security code last sent to that address, alone on line 1
//   terms.txt                the terms of use, written by hand: each line "name|url" is a
//                            link, all other lines make up the text. Missing: GetTermsOfUse fails
//   profiles/<id>/logo.png   the profile's logo, when one was given
//   profiles/<id>/files/<n>/ the n-th uploaded modfile: a copy of the uploaded directory
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using static ModIO.ServiceStore;

namespace ModIO
{
    public static class ModIOUnity
    {
        public static bool IsInitialized() => localUser != null;

        /// <summary>
        /// Needs only a non-empty identifier and a writable folder; unlike the ModIO plug-in, it
        /// reads no game id or API key and contacts no server.
        /// </summary>
        public static Result InitializeForUser(string userProfileIdentifier)
        {
            if (string.IsNullOrEmpty(userProfileIdentifier)) return Fail("A user profile identifier is needed");
            try { Directory.CreateDirectory(Folder); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { return Fail(e.Message); }
            localUser = userProfileIdentifier;
            return Ok();
        }

        public static Result LogOutCurrentUser() => Run(s =>
        {
            s.Session.userId = 0;
            s.Session.pendingEmail = s.Session.pendingCode = null;
            return Ok();
        });

        public static CreationToken GenerateCreationToken() => new CreationToken();
    }

    public static class ModIOUnityAsync
    {
        public static Task<Result> RequestAuthenticationEmail(string emailaddress) => Task.FromResult(Run(s =>
        {
            string email = (emailaddress ?? "").Trim();
            if (!email.Contains('@') || email.Any(char.IsWhiteSpace)) return Fail("Not a valid email address: " + email);
            string code = Random.Shared.Next(10000, 100000).ToString();
            string mailbox = Path.Combine(Folder, "mailbox");
            Directory.CreateDirectory(mailbox);
            string fileName = string.Concat(email.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            File.WriteAllText(Path.Combine(mailbox, fileName + ".txt"), code + "\nYour security code: enter it to sign in.\n");
            s.Session.pendingEmail = email;
            s.Session.pendingCode = code;
            return Ok();
        }));

        /// <summary>Accepts only the code last sent; a wrong code leaves it valid for a retry.</summary>
        public static Task<Result> SubmitEmailSecurityCode(string securityCode) => Task.FromResult(Run(s =>
        {
            SessionRecord session = s.Session;
            if (session.pendingCode == null) return Fail("No security code was requested");
            if ((securityCode ?? "").Trim() != session.pendingCode) return Fail("Invalid security code", Result.InvalidSecurityCode);
            UserRecord user = s.users.FirstOrDefault(u => string.Equals(u.email, session.pendingEmail, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                user = new UserRecord { id = s.nextUserId++, email = session.pendingEmail, username = session.pendingEmail.Split('@')[0] };
                s.users.Add(user);
            }
            session.userId = user.id;
            session.pendingEmail = session.pendingCode = null;
            return Ok();
        }));

        /// <summary>
        /// Always fails, whatever the token, address and hash, while the ModIO plug-in sends the
        /// Steam token to the service to sign the user in.
        /// </summary>
        public static Task<Result> AuthenticateUserViaSteam(string steamToken, string emailAddress, TermsHash hash) =>
            Task.FromResult(Fail("Steam sign-in is not available: Steam is not running"));

        public static Task<Result> IsAuthenticated() =>
            Task.FromResult(Run(s => s.User != null ? Ok() : Fail("Not signed in")));

        public static Task<ResultAnd<UserProfile>> GetCurrentUser() => Task.FromResult(Run(s => s.User == null
            ? Answer<UserProfile>(Fail("Not signed in"))
            : Answer(Ok(), new UserProfile { username = s.User.username })));

        public static Task<ResultAnd<TermsOfUse>> GetTermsOfUse() => Task.FromResult(Run(s =>
        {
            string file = Path.Combine(Folder, "terms.txt");
            if (!File.Exists(file)) return Answer<TermsOfUse>(Fail("No terms of use at " + file));
            string[] lines = File.ReadAllLines(file);
            TermsOfUse terms = new TermsOfUse
            {
                termsOfUse = string.Join("\n", lines.Where(l => !l.Contains('|'))).Trim(),
                links = lines.Where(l => l.Contains('|')).Select(l => l.Split('|', 2))
                    .Select(p => new TermsOfUseLink { name = p[0].Trim(), url = p[1].Trim() }).ToArray(),
            };
            return Answer(Ok(), terms);
        }));

        /// <summary>Needs a session; each token creates one profile.</summary>
        public static Task<ResultAnd<ModId>> CreateModProfile(CreationToken token, ModProfileDetails modProfileDetails) => Task.FromResult(Run(s =>
        {
            if (s.User == null) return Answer<ModId>(Fail("Not signed in"));
            if (token == null || token.used) return Answer<ModId>(Fail("The creation token is missing or already used"));
            if (string.IsNullOrWhiteSpace(modProfileDetails?.name)) return Answer<ModId>(Fail("A mod profile needs a name"));
            token.used = true;
            ProfileRecord profile = new ProfileRecord { id = s.nextModId++, ownerId = s.User.id };
            s.profiles.Add(profile);
            Apply(profile, modProfileDetails);
            return Answer(Ok(), new ModId(profile.id));
        }));

        /// <summary>Changes the given fields (those not null) of one of the user's profiles.</summary>
        public static Task<Result> EditModProfile(ModProfileDetails modProfile) => Task.FromResult(Run(s =>
        {
            Result failed = FindOwn(s, modProfile?.modId, out ProfileRecord profile);
            if (failed != null) return failed;
            Apply(profile, modProfile);
            return Ok();
        }));

        /// <summary>Copies the directory as the profile's next file.</summary>
        public static Task<Result> UploadModfile(ModfileDetails modfile) => Task.FromResult(Run(s =>
        {
            Result failed = FindOwn(s, modfile?.modId, out ProfileRecord profile);
            if (failed != null) return failed;
            if (string.IsNullOrEmpty(modfile.directory) || !Directory.Exists(modfile.directory))
                return Fail("No such directory: " + modfile.directory);
            // The ModIO plug-in compresses the directory into an archive and uploads it; this stub
            // keeps a plain copy under files/<n>, n being one more than the files so far, and
            // first deletes any leftover folder of that number.
            int number = profile.files.Count + 1;
            string target = Path.Combine(Folder, "profiles", profile.id.ToString(), "files", number.ToString());
            if (Directory.Exists(target)) Directory.Delete(target, true);
            string[] dirs = Directory.GetDirectories(modfile.directory, "*", SearchOption.AllDirectories);
            string[] files = Directory.GetFiles(modfile.directory, "*", SearchOption.AllDirectories);
            Directory.CreateDirectory(target);
            foreach (string d in dirs) Directory.CreateDirectory(Path.Combine(target, Path.GetRelativePath(modfile.directory, d)));
            foreach (string f in files) File.Copy(f, Path.Combine(target, Path.GetRelativePath(modfile.directory, f)));
            profile.files.Add(new ModfileRecord { number = number, version = modfile.version });
            return Ok();
        }));
    }

    /// <summary>The folder and the state kept in it.</summary>
    internal static class ServiceStore
    {
        internal static string localUser;

        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MODIO_STANDIN_FOLDER");
                return string.IsNullOrEmpty(folder) ? Path.Combine(UnityEngine.Application.persistentDataPath, "modio") : folder;
            }
        }

        internal static Result Ok() => new Result(Result.Ok, "");
        internal static Result Fail(string message, int code = Result.Failed) => new Result(code, message);
        internal static ResultAnd<T> Answer<T>(Result result, T value = default) => new ResultAnd<T> { result = result, value = value };

        /// <summary>Runs a call on the state read from the folder and writes the state back. Fails
        /// before InitializeForUser, and on a disk error.</summary>
        internal static ResultAnd<T> Run<T>(Func<ServiceState, ResultAnd<T>> call)
        {
            if (localUser == null) return Answer<T>(Fail("The mod service is not initialized"));
            try
            {
                string file = Path.Combine(Folder, "state.json");
                ServiceState state = File.Exists(file) ? JsonConvert.DeserializeObject<ServiceState>(File.ReadAllText(file)) : new ServiceState();
                ResultAnd<T> answer = call(state);
                Directory.CreateDirectory(Folder);
                File.WriteAllText(file, JsonConvert.SerializeObject(state, Formatting.Indented));
                return answer;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                return Answer<T>(Fail(e.Message));
            }
        }

        internal static Result Run(Func<ServiceState, Result> call) => Run<bool>(s => Answer<bool>(call(s))).result;

        internal static Result FindOwn(ServiceState s, ModId? id, out ProfileRecord profile)
        {
            profile = null;
            if (s.User == null) return Fail("Not signed in");
            if (id == null) return Fail("No mod id given");
            profile = s.profiles.FirstOrDefault(p => p.id == id.Value.id);
            if (profile == null) return Fail("No mod profile with id " + id.Value.id);
            if (profile.ownerId != s.User.id) return Fail("Mod profile " + profile.id + " belongs to another user");
            return null;
        }

        internal static void Apply(ProfileRecord profile, ModProfileDetails details)
        {
            if (details.name != null) profile.name = details.name;
            if (details.summary != null) profile.summary = details.summary;
            byte[] png = details.logo != null ? details.logo.EncodeToPNG() : null;
            if (png != null)
            {
                string dir = Path.Combine(Folder, "profiles", profile.id.ToString());
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, "logo.png"), png);
                profile.logo = "logo.png";
            }
        }
    }

    internal class ServiceState
    {
        public long nextUserId = 1, nextModId = 1;
        public List<UserRecord> users = new List<UserRecord>();
        public Dictionary<string, SessionRecord> sessions = new Dictionary<string, SessionRecord>();
        public List<ProfileRecord> profiles = new List<ProfileRecord>();

        internal SessionRecord Session
        {
            get
            {
                if (!sessions.TryGetValue(localUser, out SessionRecord session))
                    sessions[localUser] = session = new SessionRecord();
                return session;
            }
        }

        internal UserRecord User => users.FirstOrDefault(u => u.id == Session.userId);
    }

    internal class UserRecord { public long id; public string email, username; }
    internal class SessionRecord { public long userId; public string pendingEmail, pendingCode; }
    internal class ProfileRecord { public long id, ownerId; public string name, summary, logo; public List<ModfileRecord> files = new List<ModfileRecord>(); }
    internal class ModfileRecord { public int number; public string version; }
}
