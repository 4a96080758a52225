/*
 * Builds one shared Newtonsoft.Json settings object in the static constructor, where reference
 * loops are skipped instead of throwing and three custom converters are registered.
 */
using System.Linq.Expressions;

using Brabevik.FunFlows.Flows.Evaluators;
using Brabevik.FunFlows.Flows.Machine;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

using Newtonsoft.Json;

namespace Brabevik.FunFlows.Storages.EFCoreStore.Configurations;

internal class JsonSerializerSettingsUtils
{
    public static readonly JsonSerializerSettings JsonSerializerSettings;

    static JsonSerializerSettingsUtils()
    {
        JsonSerializerSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };
        // Converters is a mutable list on a static instance, so adding or removing converters
        // later affects every user of these settings.
        JsonSerializerSettings.Converters.Add(new Utils.JsonConverters.FunDescriptorRefConverter());
        JsonSerializerSettings.Converters.Add(new Utils.JsonConverters.BindInputCmdsConverter());
        JsonSerializerSettings.Converters.Add(new Utils.JsonConverters.BindOutputCmdsConverter());
    }
}
