/*
 * Builds the runtime Entity Framework Core metadata for the domain type Filter, mapped to SQLite.
 * Create registers the entity on the given RuntimeModel, adds its seven properties with their
 * column type mappings, comparers and conversions, and makes Id the primary key. CreateAnnotations
 * then maps that entity to the "Filter" table with no schema, view, function or raw SQL query.
 * Create must run first, because CreateAnnotations needs the RuntimeEntityType it returns.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Obbevo.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Sqlite.Storage.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;

#pragma warning disable 219, 612, 618
#nullable disable

namespace Infrastructure.Data.Optimized
{
    internal class FilterEntityType
    {
        /// <summary>
        /// Adds the entity under its full CLR name. A null baseEntityType means it has no
        /// inheritance parent. The returned entity has its properties and key but no table
        /// annotations yet.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "Obbevo.Domain.Filter",
                typeof(Filter),
                baseEntityType);

            // Binds both the public property and its auto-property backing field. With
            // ValueGenerated.OnAdd and sentinel 0, an entity whose Id is still 0 counts as having
            // no key, so the database assigns one on insert. PropertySaveBehavior.Throw makes
            // SaveChanges throw if Id is changed after the entity is saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(int),
                propertyInfo: typeof(Filter).GetProperty(
                    "Id",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<Id>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: 0);
            // The int comparers use plain equality, use the value itself as its hash and return
            // the value unchanged as the snapshot, which is enough for a value type. The column is
            // stored as INTEGER, and no JSON reader or writer is set.
            var iDTypeMapping = IntTypeMapping.Default.Clone(
                comparer: new ValueComparer<int>(
                    (v1, v2) => v1 == v2,
                    v => v,
                    v => v),
                keyComparer: new ValueComparer<int>(
                    (v1, v2) => v1 == v2,
                    v => v,
                    v => v),
                providerValueComparer: new ValueComparer<int>(
                    (v1, v2) => v1 == v2,
                    v => v,
                    v => v),
                mappingInfo: new RelationalTypeMappingInfo(
                    storeTypeName: "INTEGER"),
                jsonValueReaderWriter: null);
            id.TypeMapping = iDTypeMapping;

            // The sentinel false is also the default bool value, and no value generation is set,
            // so false is written as it stands rather than treated as unset.
            var isEnabled = runtimeEntityType.AddProperty(
                "IsEnabled",
                typeof(bool),
                propertyInfo: typeof(Filter).GetProperty(
                    "IsEnabled",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<IsEnabled>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            // Stores bool in an INTEGER column. The hash comes from GetHashCode, and the snapshot
            // is the value itself.
            var isEnabledTypeMapping = BoolTypeMapping.Default.Clone(
                comparer: new ValueComparer<bool>(
                    (v1, v2) => v1 == v2,
                    v => v.GetHashCode(),
                    v => v),
                keyComparer: new ValueComparer<bool>(
                    (v1, v2) => v1 == v2,
                    v => v.GetHashCode(),
                    v => v),
                providerValueComparer: new ValueComparer<bool>(
                    (v1, v2) => v1 == v2,
                    v => v.GetHashCode(),
                    v => v),
                mappingInfo: new RelationalTypeMappingInfo(
                    storeTypeName: "INTEGER"),
                jsonValueReaderWriter: null);
            isEnabled.TypeMapping = isEnabledTypeMapping;

            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(string),
                propertyInfo: typeof(Filter).GetProperty(
                    "Name",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<Name>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // Uses the shared default SQLite string mapping, so no custom comparer or converter is
            // applied.
            name.TypeMapping = SqliteStringTypeMapping.Default;

            var pattern = runtimeEntityType.AddProperty(
                "Pattern",
                typeof(string),
                propertyInfo: typeof(Filter).GetProperty(
                    "Pattern",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<Pattern>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            pattern.TypeMapping = SqliteStringTypeMapping.Default;

            // The null checks in the comparers below show that PatternType is compared as a
            // possibly null reference. With ValueGenerated.OnAdd and the default SQL set on the
            // property further down, a value still at its sentinel on insert leaves the column to
            // its database default.
            var patternType = runtimeEntityType.AddProperty(
                "PatternType",
                typeof(PatternType),
                propertyInfo: typeof(Filter).GetProperty(
                    "PatternType",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<PatternType>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd);
            // Each PatternType is stored as the string from its DisplayName and read back through
            // PatternType.FromDisplayName. For example, a value whose DisplayName is "Regex" is
            // written as Regex, and reading Regex calls FromDisplayName("Regex"). Two nulls
            // compare equal, one null against a value compares unequal, and otherwise Equals
            // decides. The snapshot keeps the same instance, so change detection sees a new value
            // only when the property is given a different instance.
            var patternTypeTypeMapping = SqliteStringTypeMapping.Default.Clone(
                comparer: new ValueComparer<PatternType>(
                    (PatternType v1, PatternType v2) => v1 == null && v2 == null || v1 != null && v2 != null && v1.Equals(v2),
                    (PatternType v) => v.GetHashCode(),
                    (PatternType v) => v),
                keyComparer: new ValueComparer<PatternType>(
                    (PatternType v1, PatternType v2) => v1 == null && v2 == null || v1 != null && v2 != null && v1.Equals(v2),
                    (PatternType v) => v.GetHashCode(),
                    (PatternType v) => v),
                providerValueComparer: new ValueComparer<string>(
                    (string v1, string v2) => v1 == v2,
                    v => v.GetHashCode(),
                    v => v),
                converter: new ValueConverter<PatternType, string>(
                    r => r.DisplayName,
                    s => PatternType.FromDisplayName(s)),
                jsonValueReaderWriter: new JsonConvertedValueReaderWriter<PatternType, string>(
                    JsonStringReaderWriter.Instance,
                    new ValueConverter<PatternType, string>(
                        r => r.DisplayName,
                        s => PatternType.FromDisplayName(s))));
            patternType.TypeMapping = patternTypeTypeMapping;
            // The default is a SQL literal, with the quotes included, and becomes the column
            // default in the schema.
            patternType.AddAnnotation("Relational:DefaultValueSql", "'Regex'");

            // Priority has sentinel 0 but no value generation, so 0 is saved like any other
            // priority.
            var priority = runtimeEntityType.AddProperty(
                "Priority",
                typeof(int),
                propertyInfo: typeof(Filter).GetProperty(
                    "Priority",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<Priority>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            var priorityTypeMapping = IntTypeMapping.Default.Clone(
                comparer: new ValueComparer<int>(
                    (v1, v2) => v1 == v2,
                    v => v,
                    v => v),
                keyComparer: new ValueComparer<int>(
                    (v1, v2) => v1 == v2,
                    v => v,
                    v => v),
                providerValueComparer: new ValueComparer<int>(
                    (v1, v2) => v1 == v2,
                    v => v,
                    v => v),
                mappingInfo: new RelationalTypeMappingInfo(
                    storeTypeName: "INTEGER"),
                jsonValueReaderWriter: null);
            priority.TypeMapping = priorityTypeMapping;

            var template = runtimeEntityType.AddProperty(
                "Template",
                typeof(string),
                propertyInfo: typeof(Filter).GetProperty(
                    "Template",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Filter).GetField(
                    "<Template>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            template.TypeMapping = SqliteStringTypeMapping.Default;

            // The key is built over Id alone. Setting it as the primary key makes Id the value
            // used to identify tracked Filter instances.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Call this with the entity returned by Create. The explicit nulls mean the entity is not
        /// mapped to a function, view or SQL query and has no explicit schema. Only TableName
        /// carries a value.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", null);
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Filter");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}
