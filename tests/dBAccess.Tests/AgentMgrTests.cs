/*
 * Runs the agent manager over a fresh database from DbTestBase. Agents are added, read, renamed
 * and deleted, and groups and policies are created, assigned, renamed and removed. Deleting
 * agents, or a group together with its agents, must remove their policy mappings, group places and
 * stored assets and leave other agents' rows alone. Names turns any list-filling call into a
 * sorted array of computer names, so results compare without depending on read order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dBAccess;
using Xunit;

namespace dBAccess.Tests
{
    /// <summary>
    /// agents, groups and policies through BRAVATRAFactory.CreateAgentMgr, as the console calls them
    /// </summary>
    public class AgentMgrTests : DbTestBase
    {
        [Fact]
        public void Agents_AddGetRenameDelete()
        {
            IAgentMgr mgr = AgentMgr();
            // AddAgent returns 1 when the row is stored.
            Assert.Equal(1, mgr.AddAgent(NewAgent("uuid-01", "PC01")));

            // GetAgentByUUID fills the passed object in place, starting from one that holds only
            // the UUID.
            AgentInfo agent = new AgentInfo("uuid-01");
            mgr.GetAgentByUUID(ref agent);
            Assert.Equal("PC01", agent.ComputerName);
            Assert.Equal("00-11-22-33-44-01", agent.MACAddress);
            Assert.Equal("user_PC01", agent.UserName);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), agent.LoginTime);
            Assert.Equal(new DateTime(2020, 1, 2, 6, 7, 8), agent.LogoutTime);

            agent.ComputerName = "PC01-renamed";
            mgr.ModifyAgent(agent);
            List<AgentInfo> listAgent = new List<AgentInfo>();
            mgr.GetAgent(ref listAgent);
            // The full agent list holds just this agent, now with the new name.
            Assert.Equal("PC01-renamed", Assert.Single(listAgent).ComputerName);

            mgr.DeleteAgent("uuid-01");
            listAgent.Clear();
            mgr.GetAgent(ref listAgent);
            Assert.Empty(listAgent);
        }

        [Fact]
        public void Groups_CreateMoveRenameDelete()
        {
            IAgentMgr mgr = AgentMgr();
            mgr.AddAgent(NewAgent("uuid-01", "PC01"));
            mgr.AddAgent(NewAgent("uuid-02", "PC02"));
            mgr.AddAgent(NewAgent("uuid-03", "PC03"));
            mgr.CreateGroup("Sales");
            // These names contain an ampersand and an apostrophe, which checks that such
            // characters pass through storing and matching unchanged.
            List<string> listNew = new List<string> { "R&D", "Bob's team" };
            mgr.CreateGroup(ref listNew);

            List<string> listUUID = new List<string> { "uuid-01", "uuid-02" };
            mgr.AddToGroup(ref listUUID, "Sales");
            // Moving takes uuid-02 out of its first group, so each grouped agent stands in one
            // group only.
            mgr.MoveToGroup("uuid-02", "Bob's team");

            Assert.Equal(new[] { "PC01", "PC02" }, Names(l => mgr.GetAgentsGrouped(ref l)));
            Assert.Equal(new[] { "PC03" }, Names(l => mgr.GetAgentsNotGrouped(ref l)));
            Assert.Equal(new[] { "PC02" }, Names(l => mgr.GetAgentsInGroup(ref l, "Bob's team")));

            mgr.ReNameGroup("Sales", "Marketing");
            // The agent keeps its membership when the group is renamed.
            Assert.Equal(new[] { "PC01" }, Names(l => mgr.GetAgentsInGroup(ref l, "Marketing")));

            mgr.DeleteGroup("Marketing");
            List<string> listGroup = new List<string>();
            mgr.GetGroups(ref listGroup);
            Assert.Equal(new[] { "R&D", "Bob's team" }, listGroup);
            // Deleting a group keeps its agent, now ungrouped, so PC01 joins PC03. The remaining
            // groups come back in creation order.
            Assert.Equal(new[] { "PC01", "PC03" }, Names(l => mgr.GetAgentsNotGrouped(ref l)));

            mgr.RemoveFromGroup("uuid-02");
            // Taking uuid-02 out of its group leaves no agent grouped.
            Assert.Empty(Names(l => mgr.GetAgentsGrouped(ref l)));
        }

        [Fact]
        public void Policies_CreateApplyRollbackRenameDelete()
        {
            IAgentMgr mgr = AgentMgr();
            mgr.AddAgent(NewAgent("uuid-01", "PC01"));
            mgr.CreatePolicy("Strict");
            mgr.CreatePolicy("Loose");
            // Policies are listed in creation order.
            Assert.Equal(new[] { "Strict", "Loose" }, mgr.GetAllPolicy());

            mgr.ApplyPolicy("uuid-01", "Strict");
            mgr.ApplyPolicy("uuid-01", "Loose");
            // Only the current policy counts: once Loose is applied, the agent is listed under
            // Loose.
            Assert.Equal("PC01", Assert.Single(mgr.GetAgentInPolicy("Loose")).ComputerName);

            // Rollback restores the policy that was applied before the current one.
            Assert.True(mgr.RollbackPolicy("uuid-01"));
            Assert.Equal("Strict", mgr.GetPolicyMapping("uuid-01").CurrentPolicy);

            Assert.True(mgr.RenamePolicy("Strict", "Strict 2"));
            // A new name that differs only in case from an existing policy is refused.
            Assert.False(mgr.RenamePolicy("Loose", "strict 2"));
            Assert.True(mgr.IsPolicyExist("Strict 2"));
            // The agent's mapping follows the rename.
            Assert.Equal("Strict 2", mgr.GetPolicyMapping("uuid-01").CurrentPolicy);

            mgr.DeletePolicy("Strict 2");
            Assert.Equal(new[] { "Loose" }, mgr.GetAllPolicy());
            // Deleting the policy the agent is on removes its mapping too.
            Assert.Empty(mgr.GetAllPolicyMapping());
        }

        [Fact]
        public void Rollback_IsAllowedOnceThenForbidden_AndFirstPolicyRollsBackToNone()
        {
            IAgentMgr mgr = AgentMgr();
            // A and B were never created with CreatePolicy, and uuid-01 was never added as an
            // agent, yet the mapping is stored anyway.
            mgr.ApplyPolicy("uuid-01", "A");
            mgr.ApplyPolicy("uuid-01", "B");
            Assert.True(mgr.IsRollbackAvailable("uuid-01"));
            Assert.True(mgr.RollbackPolicy("uuid-01"));

            PolicyMapping pm = mgr.GetPolicyMapping("uuid-01");
            Assert.Equal("A", pm.CurrentPolicy);
            // After one rollback, the previous slot holds CommDef.ForbiddenRollbackGUID, which
            // blocks a second rollback; the refused call leaves the current policy as it was.
            Assert.Equal(CommLib.CommDef.ForbiddenRollbackGUID, pm.PreviousPolicy);
            Assert.False(mgr.IsRollbackAvailable("uuid-01"));
            Assert.False(mgr.RollbackPolicy("uuid-01"));
            Assert.Equal("A", mgr.GetPolicyMapping("uuid-01").CurrentPolicy);

            // a new policy after a rollback may be rolled back again, to the one before it
            mgr.ApplyPolicy("uuid-01", "C");
            // Applying C makes A the previous policy again, so this rollback is allowed.
            Assert.True(mgr.RollbackPolicy("uuid-01"));
            Assert.Equal("A", mgr.GetPolicyMapping("uuid-01").CurrentPolicy);

            // an agent's only policy rolls back to no policy at all
            mgr.ApplyPolicy("uuid-02", "A");
            Assert.True(mgr.RollbackPolicy("uuid-02"));
            // With no earlier policy, rollback sets the current policy to the empty string and
            // leaves nothing further to roll back to.
            Assert.Equal(string.Empty, mgr.GetPolicyMapping("uuid-02").CurrentPolicy);
            Assert.False(mgr.IsRollbackAvailable("uuid-02"));
        }

        [Fact]
        public void CascadeDelete_RemovesMappingsAndAssetsOfTheDeletedAgentsOnly()
        {
            IAgentMgr mgr = AgentMgr();
            foreach (string uuid in new[] { "uuid-01", "uuid-02", "uuid-03" })
            {
                // "uuid-01".Substring(5) is "01", which gives the computer name PC01.
                mgr.AddAgent(NewAgent(uuid, "PC" + uuid.Substring(5)));
                mgr.ApplyPolicy(uuid, "P");
                SeedAssets(uuid);
            }
            int iAssetCount = AssetCount("uuid-01");
            // Each seeded agent holds 15 asset rows; the asset test shows that 12 of them are
            // hardware.
            Assert.Equal(15, iAssetCount);
            mgr.CreateGroup("G1");
            mgr.CreateGroup("G2");
            mgr.AddToGroup("uuid-01", "G1");
            mgr.AddToGroup("uuid-02", "G2");
            mgr.AddToGroup("uuid-03", "G2");

            List<string> listDelete = new List<string> { "uuid-01" };
            // Deleting by list takes the agent's assets, group place and policy mapping with it,
            // while the other two agents keep theirs.
            mgr.DeleteAgent(ref listDelete);
            Assert.Equal(0, AssetCount("uuid-01"));
            Assert.Empty(Names(l => mgr.GetAgentsInGroup(ref l, "G1")));
            Assert.Equal(new[] { "uuid-02", "uuid-03" }, mgr.GetAllPolicyMapping().Select(p => p.AgentUUID));

            // G2 goes together with both of its agents, their assets and their mappings; G1, now
            // empty, stays.
            mgr.DeleteGroupIncludedAgent("G2");
            List<AgentInfo> listAgent = new List<AgentInfo>();
            mgr.GetAgent(ref listAgent);
            Assert.Empty(listAgent);
            Assert.Equal(0, AssetCount("uuid-02") + AssetCount("uuid-03"));
            Assert.Empty(mgr.GetAllPolicyMapping());
            List<string> listGroup = new List<string>();
            mgr.GetGroups(ref listGroup);
            Assert.Equal(new[] { "G1" }, listGroup);
        }

        [Fact]
        public void DuplicateInsert_FailsAndKeepsTheFirstRow()
        {
            IAgentMgr mgr = AgentMgr();
            Assert.Equal(1, mgr.AddAgent(NewAgent("uuid-01", "PC01")));
            // A second agent with the same UUID returns -2, and the first row is kept.
            Assert.Equal(-2, mgr.AddAgent(NewAgent("uuid-01", "Other")));
            List<AgentInfo> listAgent = new List<AgentInfo>();
            mgr.GetAgent(ref listAgent);
            Assert.Equal("PC01", Assert.Single(listAgent).ComputerName);

            // an agent stands in one group only: adding it to a second one changes nothing
            mgr.AddToGroup("uuid-01", "G1");
            // G1 and G2 were never created beforehand; the first AddToGroup places the agent, and
            // the second changes nothing.
            mgr.AddToGroup("uuid-01", "G2");
            Assert.Equal(new[] { "PC01" }, Names(l => mgr.GetAgentsInGroup(ref l, "G1")));
            Assert.Empty(Names(l => mgr.GetAgentsInGroup(ref l, "G2")));

            // The policy mapping manager, reached directly, follows the same rule: 1 for a stored
            // row, -2 for a second row for the same agent.
            IPolicyMappingMgr pmm = BRAVATRAInnerAgentFactory.CreatePolicyMappingMgr(_dir);
            Assert.Equal(1, pmm.Insert(new PolicyMapping("uuid-01", "A")));
            Assert.Equal(-2, pmm.Insert(new PolicyMapping("uuid-01", "B")));
            Assert.Equal("A", mgr.GetPolicyMapping("uuid-01").CurrentPolicy);
        }

        /// <summary>
        /// Lister lets a lambda pass its own list by ref to the manager's list methods.
        /// </summary>
        private delegate void Lister(List<AgentInfo> listAgent);

        /// <summary>
        /// Fills a fresh list through the lister and returns the computer names sorted, so PC01
        /// comes before PC02 whatever order the rows are read in.
        /// </summary>
        private static string[] Names(Lister lister)
        {
            List<AgentInfo> listAgent = new List<AgentInfo>();
            lister(listAgent);
            return listAgent.Select(a => a.ComputerName).OrderBy(s => s).ToArray();
        }
    }
}
