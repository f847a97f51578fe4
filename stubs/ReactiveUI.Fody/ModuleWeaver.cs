// Stand-in of ReactiveUI.Fody, which no registry serves: a Fody weaver that rewrites the setter of each
// [Reactive] auto-property into this.RaiseAndSetIfChanged(ref backingField, value, "Name").
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace ReactiveUI.Fody
{
    public sealed class ModuleWeaver : BaseModuleWeaver
    {
        public override void Execute()
        {
            var raiseAndSetIfChanged = FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions").Methods
                .Single(method => method.Name == "RaiseAndSetIfChanged");

            // Only [Reactive] properties are woven here. ReactiveUI.Fody also weaves
            // [ObservableAsProperty] properties, which this stub leaves untouched.
            var properties = ModuleDefinition.GetTypes().SelectMany(type => type.Properties)
                .Where(property => property.CustomAttributes.Any(attribute =>
                    attribute.AttributeType.FullName == "ReactiveUI.Fody.Helpers.ReactiveAttribute"))
                .ToList();

            foreach (var property in properties)
            {
                var backingField = property.DeclaringType.Fields.Single(field => field.Name == $"<{property.Name}>k__BackingField");
                var call = new GenericInstanceMethod(ModuleDefinition.ImportReference(raiseAndSetIfChanged));
                call.GenericArguments.Add(property.DeclaringType);
                call.GenericArguments.Add(property.PropertyType);

                var setter = property.SetMethod.Body;
                setter.Instructions.Clear();
                var il = setter.GetILProcessor();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldflda, backingField);
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldstr, property.Name);
                il.Emit(OpCodes.Call, call);
                il.Emit(OpCodes.Pop);
                il.Emit(OpCodes.Ret);
            }

            WriteInfo($"[Reactive] properties woven: {properties.Count}");
        }

        public override IEnumerable<string> GetAssembliesForScanning()
        {
            yield return "ReactiveUI";
        }
    }
}
