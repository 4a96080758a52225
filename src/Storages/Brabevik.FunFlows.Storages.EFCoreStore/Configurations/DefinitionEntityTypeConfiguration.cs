/*
 * Maps FlowDefinition for EF Core: Code is optional and Name required, both capped at 64
 * characters and indexed, while Serialized must be present but gets no length limit or index.
 */
using Brabevik.FunFlows.Definitions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Brabevik.FunFlows.Storages.EFCoreStore.Configurations;

internal class DefinitionEntityTypeConfiguration : IEntityTypeConfiguration<FlowDefinition>
{
    public void Configure(EntityTypeBuilder<FlowDefinition> builder)
    {
        #region Code
        // Code stays nullable so definitions without one can be stored; GetByCodeAsync searches
        // through this index.
        builder.Property(e => e.Code).IsRequired(false).HasMaxLength(64);
        builder.HasIndex(e => e.Code);
        #endregion

        #region Name
        builder.Property(e => e.Name).IsRequired().HasMaxLength(64);
        builder.HasIndex(e => e.Name);
        #endregion

        #region Serialized
        builder.Property(e => e.Serialized).IsRequired();
        #endregion
    }
}
