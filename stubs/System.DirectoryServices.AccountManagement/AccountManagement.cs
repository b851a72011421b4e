// Stand-in for System.DirectoryServices.AccountManagement, which Mono does not have. Only the members the programs'
// administrator checks call (004, 022, 023, 025, 026), answering from this machine's users and groups
// (/etc/passwd, /etc/group). Windows' "Administrators" group is this machine's superuser group (gid 0).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Machine, Domain, ApplicationDirectory }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType) : this(contextType, null) { }
        public PrincipalContext(ContextType contextType, string name) { ContextType = contextType; }
        public ContextType ContextType { get; private set; }
        public void Dispose() { }
    }

    public abstract class Principal
    {
        public string Name { get; protected set; }
        public abstract string StructuralObjectClass { get; }

        public bool IsMemberOf(GroupPrincipal group)
        {
            return group != null && group.Members.Any(p => p is UserPrincipal && p.Name == Name);
        }

        internal static IEnumerable<string[]> Entries(string file)
        {
            return File.ReadAllLines(file).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split(':'));
        }
    }

    public class UserPrincipal : Principal
    {
        internal UserPrincipal(string name) { Name = name; }
        public override string StructuralObjectClass { get { return "user"; } }
        public static UserPrincipal Current { get { return new UserPrincipal(Environment.UserName); } }
    }

    public class GroupPrincipal : Principal
    {
        readonly string gid;
        readonly string[] memberNames;

        GroupPrincipal(string name, string gid, string[] memberNames) { Name = name; this.gid = gid; this.memberNames = memberNames; }
        public override string StructuralObjectClass { get { return "group"; } }

        /// <summary>The group of that name (Administrators: gid 0), or null when this machine has none.</summary>
        public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            foreach (string[] g in Entries("/etc/group"))
            {
                if (g.Length < 4) continue;
                if (identityValue.Equals("Administrators", StringComparison.OrdinalIgnoreCase) ? g[2] == "0" : g[0] == identityValue)
                    return new GroupPrincipal(identityValue, g[2], g[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            return null;
        }

        /// <summary>The users listed in the group and the users whose primary group it is.</summary>
        public PrincipalCollection Members
        {
            get
            {
                var names = memberNames.Concat(Entries("/etc/passwd").Where(u => u.Length > 3 && u[3] == gid).Select(u => u[0]));
                return new PrincipalCollection(names.Distinct().Select(n => (Principal)new UserPrincipal(n)).ToList());
            }
        }
    }

    public class PrincipalCollection : IEnumerable<Principal>
    {
        readonly List<Principal> items;
        internal PrincipalCollection(List<Principal> items) { this.items = items; }
        public IEnumerator<Principal> GetEnumerator() { return items.GetEnumerator(); }
        Collections.IEnumerator Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
