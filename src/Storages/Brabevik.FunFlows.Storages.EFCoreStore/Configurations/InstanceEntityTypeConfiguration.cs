/*
 * Maps FlowInstance for EF Core, keeping Code optional and up to 64 characters, and indexing Code,
 * ParentId and RootId for lookups; the two id columns share FlowInstance.IdMaxLength and may be
 * null.
 */
using Brabevik.FunFlows.Flows;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Brabevik.FunFlows.Storages.EFCoreStore.Configurations;

internal class InstanceEntityTypeConfiguration : IEntityTypeConfiguration<FlowInstance>
{
    public void Configure(EntityTypeBuilder<FlowInstance> builder)
    {
        #region Code
        builder.Property(e => e.Code).IsRequired(false).HasMaxLength(64);
        builder.HasIndex(e => e.Code);
        #endregion

        #region ParentId
        builder.Property(e => e.ParentId).HasMaxLength(FlowInstance.IdMaxLength).IsRequired(false);
        builder.HasIndex(e => e.ParentId);
        #endregion

        #region RootId
        builder.Property(e => e.RootId).HasMaxLength(FlowInstance.IdMaxLength).IsRequired(false);
        builder.HasIndex(e => e.RootId);
        #endregion

        // This composite index serves filters on ParentId together with ParentStepId; ParentStepId
        // has no column rules here, so conventions decide its type.
        builder.HasIndex(p => new { p.ParentId, p.ParentStepId });
    }
}
