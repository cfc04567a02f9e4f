using System;
using System.Collections;
using System.Linq;
using System.Web.Mvc;

namespace RenmeVan.Binders
{
    /// <summary>
    /// Binds a dictionary of the model by its keys: the fields named prefix[key]... update the
    /// value held under key, of whatever type it has (plug-ins, devices). The dictionary keeps
    /// its entries; every other model goes to the default binding.
    /// </summary>
    public class DictionaryModelBinder : DefaultModelBinder
    {
        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var dictionary = bindingContext.Model as IDictionary;
            if (dictionary == null || !bindingContext.ModelType.IsGenericType)
                return base.BindModel(controllerContext, bindingContext);

            foreach (object key in dictionary.Keys.Cast<object>().ToList())
            {
                object value = dictionary[key];
                string name = bindingContext.ModelName + "[" + key + "]";
                if (value == null || !bindingContext.ValueProvider.ContainsPrefix(name))
                    continue;
                var valueContext = new ModelBindingContext
                {
                    ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(() => value, value.GetType()),
                    ModelName = name,
                    ModelState = bindingContext.ModelState,
                    PropertyFilter = bindingContext.PropertyFilter,
                    ValueProvider = bindingContext.ValueProvider
                };
                dictionary[key] = Binders.GetBinder(value.GetType()).BindModel(controllerContext, valueContext) ?? value;
            }
            return dictionary;
        }
    }
}
