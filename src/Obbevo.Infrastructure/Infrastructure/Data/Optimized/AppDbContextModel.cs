/*
 * Provides a ready-built, read-only Entity Framework Core model for AppDbContext covering five
 * entity types: Browser, Config, LicenseData, Profile and Rule. The static constructor creates one
 * instance, runs Initialize on it once, and publishes it through Instance. Initialize creates the
 * entity types first, then the foreign keys that link Profile and Rule to Browser, then the
 * annotations, and last attaches a relational model. That relational model maps each entity to a
 * default table and to a named table with TEXT and INTEGER columns, primary keys, indexes and
 * foreign-key constraints, and is frozen with MakeReadOnly before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Obbevo.Infrastructure.Data;

#pragma warning disable 219, 612, 618
#nullable disable

namespace Infrastructure.Data.Optimized
{
    /// <summary>
    /// The DbContext attribute names AppDbContext as the context this model belongs to.
    /// </summary>
    [DbContext(typeof(AppDbContext))]
    public class AppDbContextModel : RuntimeModel
    {
        /// <summary>
        /// Runs once, before the type is first used. C# runs static field initializers before this
        /// body, so _useOldBehavior31751 already holds its value here even though it is declared
        /// below.
        /// </summary>
        static AppDbContextModel()
        {
            // The model is fully built before it is assigned to _instance. Instance therefore
            // never hands out a model that is still being filled.
            var model = new AppDbContextModel();

            // When the AppContext switch is set to true, Initialize runs directly on the thread
            // that triggered type initialization. When the switch is absent or false, the
            // dedicated-thread path below is used.
            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // Initialize runs on a new thread whose maximum stack is 10 * 1024 * 1024 =
                // 10,485,760 bytes. Its stack room therefore does not depend on the stack size of
                // whichever thread first touched the type.
                var thread = new Thread(model.Initialize, 10 * 1024 * 1024);
                thread.Start();
                // Join makes the static constructor wait until Initialize returns. Without it,
                // _instance could be assigned a model whose entity types and relational model were
                // still being added on the other thread.
                thread.Join();
            }

            _instance = model;
        }

        /// <summary>
        /// TryGetSwitch returns false when the switch was never set, and the &amp;&amp; then yields
        /// false. The default is therefore the separate-thread path, and the switch is read only
        /// once.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        /// <summary>
        /// Assigned only by the static constructor; it is the backing store for Instance.
        /// </summary>
        private static AppDbContextModel _instance;
        /// <summary>
        /// Typed as IModel, so callers work through the read-only model interface.
        /// </summary>
        public static IModel Instance => _instance;

        /// <summary>
        /// Order matters here. Both ends of a foreign key must exist before the key is created, and
        /// CreateRelationalModel looks entities up by name, so it must run after all five Create
        /// calls.
        /// </summary>
        private void Initialize()
        {
            // Each Create call receives this model and returns the entity type it added. The
            // results are kept only to pass to the foreign-key and annotation steps below.
            var browser = BrowserEntityType.Create(this);
            var config = ConfigEntityType.Create(this);
            var licenseData = LicenseDataEntityType.Create(this);
            var profile = ProfileEntityType.Create(this);
            var rule = RuleEntityType.Create(this);

            // Profile and Rule each get a foreign key to Browser here. GetForeignKey in
            // CreateRelationalModel later finds these keys and links them to the
            // FK_Profile_Browser_BrowserId and FK_Rule_Browser_BrowserId constraints.
            ProfileEntityType.CreateForeignKey1(profile, browser);
            RuleEntityType.CreateForeignKey1(rule, browser);

            // Annotations are added only after every entity type and both foreign keys exist.
            BrowserEntityType.CreateAnnotations(browser);
            ConfigEntityType.CreateAnnotations(config);
            LicenseDataEntityType.CreateAnnotations(licenseData);
            ProfileEntityType.CreateAnnotations(profile);
            RuleEntityType.CreateAnnotations(rule);

            // Records the product version string as a model annotation.
            AddAnnotation("ProductVersion", "8.0.11");
            // Stores the table-level view built by CreateRelationalModel under the
            // "Relational:RelationalModel" runtime annotation key.
            AddRuntimeAnnotation("Relational:RelationalModel", CreateRelationalModel());
        }

        /// <summary>
        /// Builds two layers for each of the five entity types. The first is a default mapping to a
        /// TableBase named after the entity's full type name; the second maps to a named Table with
        /// its primary key, indexes and column mappings. Foreign-key constraints are added last,
        /// once every Table exists.
        /// </summary>
        private IRelationalModel CreateRelationalModel()
        {
            var model = new RelationalModel(this);

            // FindEntityType returns null for a name that Initialize did not register, and the
            // SetRuntimeAnnotation and FindProperty calls that follow would then throw.
            var browser = FindEntityType("Obbevo.Domain.Browser")!;

            var mappings = new List<TableMappingBase<ColumnMappingBase>>();
            // The list is registered as an annotation before it is filled. Because the same list
            // object is stored, mappings added to it afterwards are visible through the
            // annotation.
            browser.SetRuntimeAnnotation("Relational:DefaultMappings", mappings);

            // The default table has no schema (null) and is keyed in DefaultTables by the full
            // type name. Its columns are added in alphabetical order (Command, CosmeticName, Id,
            // Type), while the Browser table below lists Id first.
            var defaultTable = new TableBase("Obbevo.Domain.Browser", null, model);
            var commandColumnBase = new ColumnBase<ColumnMappingBase>("Command", "TEXT", defaultTable);
            defaultTable.Columns.Add("Command", commandColumnBase);
            var cosmeticNameColumnBase = new ColumnBase<ColumnMappingBase>("CosmeticName", "TEXT", defaultTable);
            defaultTable.Columns.Add("CosmeticName", cosmeticNameColumnBase);
            var idColumnBase = new ColumnBase<ColumnMappingBase>("Id", "TEXT", defaultTable);
            defaultTable.Columns.Add("Id", idColumnBase);
            var typeColumnBase = new ColumnBase<ColumnMappingBase>("Type", "TEXT", defaultTable);
            defaultTable.Columns.Add("Type", typeColumnBase);
            model.DefaultTables["Obbevo.Domain.Browser"] = defaultTable;
            var tableMappingBase = new TableMappingBase<ColumnMappingBase>(browser, defaultTable, true);
            defaultTable.AddTypeMapping(tableMappingBase, false);
            mappings.Add(tableMappingBase);
            // Each CreateColumnMapping links a column to the entity property of the same name
            // within one table mapping. If the entity type lacked that property, FindProperty
            // would return null.
            RelationalModel.CreateColumnMapping(idColumnBase, browser.FindProperty("Id")!, tableMappingBase);
            RelationalModel.CreateColumnMapping(commandColumnBase, browser.FindProperty("Command")!, tableMappingBase);
            RelationalModel.CreateColumnMapping(cosmeticNameColumnBase, browser.FindProperty("CosmeticName")!, tableMappingBase);
            RelationalModel.CreateColumnMapping(typeColumnBase, browser.FindProperty("Type")!, tableMappingBase);

            var mappings0 = new List<TableMapping>();
            browser.SetRuntimeAnnotation("Relational:TableMappings", mappings0);
            // The Browser table has a null schema and is registered in model.Tables under the
            // tuple key ("Browser", null), which pairs the table name with its schema.
            var table = new Table("Browser", null, model);
            var id = new Column("Id", "TEXT", table);
            table.Columns.Add("Id", id);
            var command = new Column("Command", "TEXT", table);
            table.Columns.Add("Command", command);
            var cosmeticName = new Column("CosmeticName", "TEXT", table);
            table.Columns.Add("CosmeticName", cosmeticName);
            var type = new Column("Type", "TEXT", table);
            table.Columns.Add("Type", type);
            // The primary-key constraint covers only the Id column and is linked both ways. It
            // points to the model key found by GetKey, and GetOrCreateUniqueConstraints points
            // that key back to the constraint.
            var pK_Browser = new UniqueConstraint("PK_Browser", table, new[] { id });
            table.PrimaryKey = pK_Browser;
            var key = RelationalModel.GetKey(this, "Obbevo.Domain.Browser", new[] { "Id" });
            pK_Browser.MappedKeys.Add(key);
            RelationalModel.GetOrCreateUniqueConstraints(key).Add(pK_Browser);
            table.UniqueConstraints["PK_Browser"] = pK_Browser;
            // Besides the primary key, Browser has an index IX_Browser_Id on the same Id column.
            // The true argument makes it unique, unlike the BrowserId indexes on Profile and Rule.
            var tableIndex = new TableIndex("IX_Browser_Id", table, new[] { id }, true);
            // GetIndex looks up the model index on Id; the ! on the next call assumes that index
            // exists.
            var index = RelationalModel.GetIndex(this, "Obbevo.Domain.Browser", new[] { "Id" });
            tableIndex.MappedIndexes.Add(index);
            RelationalModel.GetOrCreateTableIndexes(index!).Add(tableIndex);
            table.Indexes["IX_Browser_Id"] = tableIndex;
            model.Tables[("Browser", null)] = table;
            var tableMapping = new TableMapping(browser, table, true);
            table.AddTypeMapping(tableMapping, false);
            mappings0.Add(tableMapping);
            RelationalModel.CreateColumnMapping(id, browser.FindProperty("Id")!, tableMapping);
            RelationalModel.CreateColumnMapping(command, browser.FindProperty("Command")!, tableMapping);
            RelationalModel.CreateColumnMapping(cosmeticName, browser.FindProperty("CosmeticName")!, tableMapping);
            RelationalModel.CreateColumnMapping(type, browser.FindProperty("Type")!, tableMapping);

            // Config follows the same two-layer pattern as Browser, with three TEXT columns: Id,
            // Type and Value. Its table has only the primary key and no extra index.
            var config = FindEntityType("Obbevo.Domain.Config")!;

            var mappings1 = new List<TableMappingBase<ColumnMappingBase>>();
            config.SetRuntimeAnnotation("Relational:DefaultMappings", mappings1);

            var defaultTable0 = new TableBase("Obbevo.Domain.Config", null, model);
            var idColumnBase0 = new ColumnBase<ColumnMappingBase>("Id", "TEXT", defaultTable0);
            defaultTable0.Columns.Add("Id", idColumnBase0);
            var typeColumnBase0 = new ColumnBase<ColumnMappingBase>("Type", "TEXT", defaultTable0);
            defaultTable0.Columns.Add("Type", typeColumnBase0);
            var valueColumnBase0 = new ColumnBase<ColumnMappingBase>("Value", "TEXT", defaultTable0);
            defaultTable0.Columns.Add("Value", valueColumnBase0);
            model.DefaultTables["Obbevo.Domain.Config"] = defaultTable0;
            var tableMappingBase0 = new TableMappingBase<ColumnMappingBase>(config, defaultTable0, true);
            defaultTable0.AddTypeMapping(tableMappingBase0, false);
            mappings1.Add(tableMappingBase0);
            RelationalModel.CreateColumnMapping(idColumnBase0, config.FindProperty("Id")!, tableMappingBase0);
            RelationalModel.CreateColumnMapping(typeColumnBase0, config.FindProperty("Type")!, tableMappingBase0);
            RelationalModel.CreateColumnMapping(valueColumnBase0, config.FindProperty("Value")!, tableMappingBase0);

            var mappings2 = new List<TableMapping>();
            config.SetRuntimeAnnotation("Relational:TableMappings", mappings2);
            var table0 = new Table("Config", null, model);
            var id0 = new Column("Id", "TEXT", table0);
            table0.Columns.Add("Id", id0);
            var type0 = new Column("Type", "TEXT", table0);
            table0.Columns.Add("Type", type0);
            var value = new Column("Value", "TEXT", table0);
            table0.Columns.Add("Value", value);
            var pK_Config = new UniqueConstraint("PK_Config", table0, new[] { id0 });
            table0.PrimaryKey = pK_Config;
            var key0 = RelationalModel.GetKey(this, "Obbevo.Domain.Config", new[] { "Id" });
            pK_Config.MappedKeys.Add(key0);
            RelationalModel.GetOrCreateUniqueConstraints(key0).Add(pK_Config);
            table0.UniqueConstraints["PK_Config"] = pK_Config;
            model.Tables[("Config", null)] = table0;
            var tableMapping0 = new TableMapping(config, table0, true);
            table0.AddTypeMapping(tableMapping0, false);
            mappings2.Add(tableMapping0);
            RelationalModel.CreateColumnMapping(id0, config.FindProperty("Id")!, tableMapping0);
            RelationalModel.CreateColumnMapping(type0, config.FindProperty("Type")!, tableMapping0);
            RelationalModel.CreateColumnMapping(value, config.FindProperty("Value")!, tableMapping0);

            var licenseData = FindEntityType("Obbevo.Domain.LicenseData")!;

            var mappings3 = new List<TableMappingBase<ColumnMappingBase>>();
            licenseData.SetRuntimeAnnotation("Relational:DefaultMappings", mappings3);

            // LicenseData's Id is stored as INTEGER, not TEXT. Its table is named "License" rather
            // than after the entity, so its model.Tables key is ("License", null) and its
            // constraint is PK_License.
            var defaultTable1 = new TableBase("Obbevo.Domain.LicenseData", null, model);
            var dataColumnBase = new ColumnBase<ColumnMappingBase>("Data", "TEXT", defaultTable1);
            defaultTable1.Columns.Add("Data", dataColumnBase);
            var idColumnBase1 = new ColumnBase<ColumnMappingBase>("Id", "INTEGER", defaultTable1);
            defaultTable1.Columns.Add("Id", idColumnBase1);
            model.DefaultTables["Obbevo.Domain.LicenseData"] = defaultTable1;
            var tableMappingBase1 = new TableMappingBase<ColumnMappingBase>(licenseData, defaultTable1, true);
            defaultTable1.AddTypeMapping(tableMappingBase1, false);
            mappings3.Add(tableMappingBase1);
            RelationalModel.CreateColumnMapping(idColumnBase1, licenseData.FindProperty("Id")!, tableMappingBase1);
            RelationalModel.CreateColumnMapping(dataColumnBase, licenseData.FindProperty("Data")!, tableMappingBase1);

            var mappings4 = new List<TableMapping>();
            licenseData.SetRuntimeAnnotation("Relational:TableMappings", mappings4);
            var table1 = new Table("License", null, model);
            var id1 = new Column("Id", "INTEGER", table1);
            table1.Columns.Add("Id", id1);
            var data = new Column("Data", "TEXT", table1);
            table1.Columns.Add("Data", data);
            var pK_License = new UniqueConstraint("PK_License", table1, new[] { id1 });
            table1.PrimaryKey = pK_License;
            var key1 = RelationalModel.GetKey(this, "Obbevo.Domain.LicenseData", new[] { "Id" });
            pK_License.MappedKeys.Add(key1);
            RelationalModel.GetOrCreateUniqueConstraints(key1).Add(pK_License);
            table1.UniqueConstraints["PK_License"] = pK_License;
            model.Tables[("License", null)] = table1;
            var tableMapping1 = new TableMapping(licenseData, table1, true);
            table1.AddTypeMapping(tableMapping1, false);
            mappings4.Add(tableMapping1);
            RelationalModel.CreateColumnMapping(id1, licenseData.FindProperty("Id")!, tableMapping1);
            RelationalModel.CreateColumnMapping(data, licenseData.FindProperty("Data")!, tableMapping1);

            var profile = FindEntityType("Obbevo.Domain.Profile")!;

            var mappings5 = new List<TableMappingBase<ColumnMappingBase>>();
            profile.SetRuntimeAnnotation("Relational:DefaultMappings", mappings5);

            // Profile carries BrowserId, the column that references Browser. The column is not
            // marked nullable, so every profile row must name a browser.
            var defaultTable2 = new TableBase("Obbevo.Domain.Profile", null, model);
            var browserIdColumnBase = new ColumnBase<ColumnMappingBase>("BrowserId", "TEXT", defaultTable2);
            defaultTable2.Columns.Add("BrowserId", browserIdColumnBase);
            var cosmeticNameColumnBase0 = new ColumnBase<ColumnMappingBase>("CosmeticName", "TEXT", defaultTable2);
            defaultTable2.Columns.Add("CosmeticName", cosmeticNameColumnBase0);
            var idColumnBase2 = new ColumnBase<ColumnMappingBase>("Id", "TEXT", defaultTable2);
            defaultTable2.Columns.Add("Id", idColumnBase2);
            var nameColumnBase = new ColumnBase<ColumnMappingBase>("Name", "TEXT", defaultTable2);
            defaultTable2.Columns.Add("Name", nameColumnBase);
            model.DefaultTables["Obbevo.Domain.Profile"] = defaultTable2;
            var tableMappingBase2 = new TableMappingBase<ColumnMappingBase>(profile, defaultTable2, true);
            defaultTable2.AddTypeMapping(tableMappingBase2, false);
            mappings5.Add(tableMappingBase2);
            RelationalModel.CreateColumnMapping(idColumnBase2, profile.FindProperty("Id")!, tableMappingBase2);
            RelationalModel.CreateColumnMapping(browserIdColumnBase, profile.FindProperty("BrowserId")!, tableMappingBase2);
            RelationalModel.CreateColumnMapping(cosmeticNameColumnBase0, profile.FindProperty("CosmeticName")!, tableMappingBase2);
            RelationalModel.CreateColumnMapping(nameColumnBase, profile.FindProperty("Name")!, tableMappingBase2);

            var mappings6 = new List<TableMapping>();
            profile.SetRuntimeAnnotation("Relational:TableMappings", mappings6);
            var table2 = new Table("Profile", null, model);
            var id2 = new Column("Id", "TEXT", table2);
            table2.Columns.Add("Id", id2);
            var browserId = new Column("BrowserId", "TEXT", table2);
            table2.Columns.Add("BrowserId", browserId);
            var cosmeticName0 = new Column("CosmeticName", "TEXT", table2);
            table2.Columns.Add("CosmeticName", cosmeticName0);
            var name = new Column("Name", "TEXT", table2);
            table2.Columns.Add("Name", name);
            var pK_Profile = new UniqueConstraint("PK_Profile", table2, new[] { id2 });
            table2.PrimaryKey = pK_Profile;
            var key2 = RelationalModel.GetKey(this, "Obbevo.Domain.Profile", new[] { "Id" });
            pK_Profile.MappedKeys.Add(key2);
            RelationalModel.GetOrCreateUniqueConstraints(key2).Add(pK_Profile);
            table2.UniqueConstraints["PK_Profile"] = pK_Profile;
            // The false argument makes IX_Profile_BrowserId non-unique, so many profiles may share
            // one BrowserId.
            var tableIndex0 = new TableIndex("IX_Profile_BrowserId", table2, new[] { browserId }, false);
            var index0 = RelationalModel.GetIndex(this, "Obbevo.Domain.Profile", new[] { "BrowserId" });
            tableIndex0.MappedIndexes.Add(index0);
            RelationalModel.GetOrCreateTableIndexes(index0!).Add(tableIndex0);
            table2.Indexes["IX_Profile_BrowserId"] = tableIndex0;
            model.Tables[("Profile", null)] = table2;
            var tableMapping2 = new TableMapping(profile, table2, true);
            table2.AddTypeMapping(tableMapping2, false);
            mappings6.Add(tableMapping2);
            RelationalModel.CreateColumnMapping(id2, profile.FindProperty("Id")!, tableMapping2);
            RelationalModel.CreateColumnMapping(browserId, profile.FindProperty("BrowserId")!, tableMapping2);
            RelationalModel.CreateColumnMapping(cosmeticName0, profile.FindProperty("CosmeticName")!, tableMapping2);
            RelationalModel.CreateColumnMapping(name, profile.FindProperty("Name")!, tableMapping2);

            var rule = FindEntityType("Obbevo.Domain.Rule")!;

            var mappings7 = new List<TableMappingBase<ColumnMappingBase>>();
            rule.SetRuntimeAnnotation("Relational:DefaultMappings", mappings7);

            var defaultTable3 = new TableBase("Obbevo.Domain.Rule", null, model);
            // In Rule, only BrowserId and ProfileId are nullable. Id and Priority are INTEGER, and
            // Pattern and Type are required TEXT columns.
            var browserIdColumnBase0 = new ColumnBase<ColumnMappingBase>("BrowserId", "TEXT", defaultTable3) { IsNullable = true };
            defaultTable3.Columns.Add("BrowserId", browserIdColumnBase0);
            var idColumnBase3 = new ColumnBase<ColumnMappingBase>("Id", "INTEGER", defaultTable3);
            defaultTable3.Columns.Add("Id", idColumnBase3);
            var patternColumnBase = new ColumnBase<ColumnMappingBase>("Pattern", "TEXT", defaultTable3);
            defaultTable3.Columns.Add("Pattern", patternColumnBase);
            var priorityColumnBase = new ColumnBase<ColumnMappingBase>("Priority", "INTEGER", defaultTable3);
            defaultTable3.Columns.Add("Priority", priorityColumnBase);
            var profileIdColumnBase = new ColumnBase<ColumnMappingBase>("ProfileId", "TEXT", defaultTable3) { IsNullable = true };
            defaultTable3.Columns.Add("ProfileId", profileIdColumnBase);
            var typeColumnBase1 = new ColumnBase<ColumnMappingBase>("Type", "TEXT", defaultTable3);
            defaultTable3.Columns.Add("Type", typeColumnBase1);
            model.DefaultTables["Obbevo.Domain.Rule"] = defaultTable3;
            var tableMappingBase3 = new TableMappingBase<ColumnMappingBase>(rule, defaultTable3, true);
            defaultTable3.AddTypeMapping(tableMappingBase3, false);
            mappings7.Add(tableMappingBase3);
            RelationalModel.CreateColumnMapping(idColumnBase3, rule.FindProperty("Id")!, tableMappingBase3);
            RelationalModel.CreateColumnMapping(browserIdColumnBase0, rule.FindProperty("BrowserId")!, tableMappingBase3);
            RelationalModel.CreateColumnMapping(patternColumnBase, rule.FindProperty("Pattern")!, tableMappingBase3);
            RelationalModel.CreateColumnMapping(priorityColumnBase, rule.FindProperty("Priority")!, tableMappingBase3);
            RelationalModel.CreateColumnMapping(profileIdColumnBase, rule.FindProperty("ProfileId")!, tableMappingBase3);
            RelationalModel.CreateColumnMapping(typeColumnBase1, rule.FindProperty("Type")!, tableMappingBase3);

            var mappings8 = new List<TableMapping>();
            rule.SetRuntimeAnnotation("Relational:TableMappings", mappings8);
            var table3 = new Table("Rule", null, model);
            var id3 = new Column("Id", "INTEGER", table3);
            table3.Columns.Add("Id", id3);
            var browserId0 = new Column("BrowserId", "TEXT", table3) { IsNullable = true };
            table3.Columns.Add("BrowserId", browserId0);
            var pattern = new Column("Pattern", "TEXT", table3);
            table3.Columns.Add("Pattern", pattern);
            var priority = new Column("Priority", "INTEGER", table3);
            table3.Columns.Add("Priority", priority);
            var profileId = new Column("ProfileId", "TEXT", table3) { IsNullable = true };
            table3.Columns.Add("ProfileId", profileId);
            var type1 = new Column("Type", "TEXT", table3);
            table3.Columns.Add("Type", type1);
            var pK_Rule = new UniqueConstraint("PK_Rule", table3, new[] { id3 });
            table3.PrimaryKey = pK_Rule;
            var key3 = RelationalModel.GetKey(this, "Obbevo.Domain.Rule", new[] { "Id" });
            pK_Rule.MappedKeys.Add(key3);
            RelationalModel.GetOrCreateUniqueConstraints(key3).Add(pK_Rule);
            table3.UniqueConstraints["PK_Rule"] = pK_Rule;
            // IX_Rule_BrowserId is non-unique and covers the nullable BrowserId column, so the
            // index allows both many rules for one browser and rules with no browser.
            var tableIndex1 = new TableIndex("IX_Rule_BrowserId", table3, new[] { browserId0 }, false);
            var index1 = RelationalModel.GetIndex(this, "Obbevo.Domain.Rule", new[] { "BrowserId" });
            tableIndex1.MappedIndexes.Add(index1);
            RelationalModel.GetOrCreateTableIndexes(index1!).Add(tableIndex1);
            table3.Indexes["IX_Rule_BrowserId"] = tableIndex1;
            model.Tables[("Rule", null)] = table3;
            var tableMapping3 = new TableMapping(rule, table3, true);
            table3.AddTypeMapping(tableMapping3, false);
            mappings8.Add(tableMapping3);
            RelationalModel.CreateColumnMapping(id3, rule.FindProperty("Id")!, tableMapping3);
            RelationalModel.CreateColumnMapping(browserId0, rule.FindProperty("BrowserId")!, tableMapping3);
            RelationalModel.CreateColumnMapping(pattern, rule.FindProperty("Pattern")!, tableMapping3);
            RelationalModel.CreateColumnMapping(priority, rule.FindProperty("Priority")!, tableMapping3);
            RelationalModel.CreateColumnMapping(profileId, rule.FindProperty("ProfileId")!, tableMapping3);
            RelationalModel.CreateColumnMapping(type1, rule.FindProperty("Type")!, tableMapping3);
            // The constraints are built only after all tables exist, because each needs the
            // dependent table, the Browser table and its PK_Browser constraint. Cascade means
            // deleting a Browser row also deletes the Profile rows whose BrowserId matches it.
            var fK_Profile_Browser_BrowserId = new ForeignKeyConstraint(
                "FK_Profile_Browser_BrowserId", table2, table, new[] { browserId },
                table.FindUniqueConstraint("PK_Browser")!, ReferentialAction.Cascade);
            // GetForeignKey finds the Profile.BrowserId to Browser.Id key that Initialize created.
            // The constraint and that key are then linked in both directions, as with the primary
            // keys.
            var foreignKey = RelationalModel.GetForeignKey(this, "Obbevo.Domain.Profile", new[] { "BrowserId" }, "Obbevo.Domain.Browser", new[] { "Id" });
            fK_Profile_Browser_BrowserId.MappedForeignKeys.Add(foreignKey);
            RelationalModel.GetOrCreateForeignKeyConstraints(foreignKey!).Add(fK_Profile_Browser_BrowserId);
            // The constraint is recorded on both tables: on Profile as an outgoing foreign key and
            // on Browser as a referencing one.
            table2.ForeignKeyConstraints.Add(fK_Profile_Browser_BrowserId);
            table.ReferencingForeignKeyConstraints.Add(fK_Profile_Browser_BrowserId);
            // Rule's constraint uses NoAction instead of Cascade, so the database does not remove
            // a browser's rules when that browser is deleted. Because BrowserId is nullable, a
            // rule may also have no browser at all.
            var fK_Rule_Browser_BrowserId = new ForeignKeyConstraint(
                "FK_Rule_Browser_BrowserId", table3, table, new[] { browserId0 },
                table.FindUniqueConstraint("PK_Browser")!, ReferentialAction.NoAction);
            var foreignKey0 = RelationalModel.GetForeignKey(this, "Obbevo.Domain.Rule", new[] { "BrowserId" }, "Obbevo.Domain.Browser", new[] { "Id" });
            fK_Rule_Browser_BrowserId.MappedForeignKeys.Add(foreignKey0);
            RelationalModel.GetOrCreateForeignKeyConstraints(foreignKey0!).Add(fK_Rule_Browser_BrowserId);
            table3.ForeignKeyConstraints.Add(fK_Rule_Browser_BrowserId);
            table.ReferencingForeignKeyConstraints.Add(fK_Rule_Browser_BrowserId);
            // MakeReadOnly freezes the relational model and returns it. This is why every table,
            // index and constraint is attached before this return.
            return model.MakeReadOnly();
        }
    }
}
