/*
 * Builds a CustomConfigElementValue from a request by looking at the raw key names posted for the
 * model. Keys that start with the model name plus "[" are bound as a list of CustomConfigObject.
 * Keys that start with the model name plus "." are bound as one more object. Each kind goes
 * through whatever binder is registered for its type. Both kinds may appear together, and the list
 * items then come first. Other model types are passed to the optional next binder or to the
 * default binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using RenmeVan.Data;
using System.ComponentModel;

namespace RenmeVan.Binders
{
    public class CustomConfigElementValueModelBinder : DefaultModelBinder
    {
        private IModelBinder nextBinder = null;

        public CustomConfigElementValueModelBinder()
            : this(null)
        { }

        public CustomConfigElementValueModelBinder(IModelBinder nextBinder)
        {
            this.nextBinder = nextBinder;
        }

        #region IModelBinder implementation

        /// <summary>
        /// Gathers names from the form, route values, query string and uploaded files. The form and
        /// query string are read through Unvalidated, so listing key names does not trigger request
        /// validation. A name present in several sources appears more than once, which is harmless
        /// because callers only test for any match.
        /// </summary>
        private IEnumerable<String> GetValueProviderKeys(ControllerContext context)
        {
            var keys = new List<String>();
            keys.AddRange(context.HttpContext.Request.Unvalidated.Form.Keys.Cast<String>());
            keys.AddRange(context.RouteData.Values.Keys.Cast<String>());
            keys.AddRange(context.HttpContext.Request.Unvalidated.QueryString.Keys.Cast<String>());
            keys.AddRange(context.HttpContext.Request.Files.Keys.Cast<String>());
            return keys;
        }

        /// <summary>
        /// Uses the TypeDescriptor converter for the type, which converts with the current culture
        /// and throws when it cannot handle the string.
        /// </summary>
        private object ConvertType(String stringValue, Type type)
        {
            return TypeDescriptor.GetConverter(type).ConvertFrom(stringValue);
        }

        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // check if the model is the correct type
            Type modelType = bindingContext.ModelType;
            if (modelType == typeof(CustomConfigElementValue))
            {
                var elementValue = new CustomConfigElementValue();

                var keys = GetValueProviderKeys(controllerContext);

                // The prefix test ignores case: with model name "cfg", both "cfg[0].Value" and
                // "CFG[1].Attributes[id]" select the list path.
                var customConfigObjectListKeys = keys.Where(key => key.StartsWith(bindingContext.ModelName + "[", StringComparison.InvariantCultureIgnoreCase));
                if (customConfigObjectListKeys.Any())
                {
                    // read IEnumerable<CustomConfigObject>
                    IEnumerable<CustomConfigObject> list = null;

                    // Shares ModelState and ValueProvider with the outer context, so values and
                    // errors for the items are read and recorded under the same model name. The
                    // metadata accessor returns null, so the list is built fresh.
                    ModelBindingContext subContext = new ModelBindingContext
                    {
                        ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(() => null, typeof(IEnumerable<CustomConfigObject>)),
                        ModelName = bindingContext.ModelName,
                        ModelState = bindingContext.ModelState,
                        PropertyFilter = bindingContext.PropertyFilter,
                        ValueProvider = bindingContext.ValueProvider
                    };
                    // Binders is the binder table of DefaultModelBinder. The cast with as turns
                    // any result of another type into null, which the next check skips.
                    list = Binders.GetBinder(typeof(IEnumerable<CustomConfigObject>)).BindModel(controllerContext, subContext) as IEnumerable<CustomConfigObject>;
                    if (list != null)
                    {
                        foreach (var customConfigElement in list)
                        {
                            elementValue.Add(customConfigElement);
                        }
                    }
                }


                // Checked independently of the list keys, so a request carrying both "cfg[0]..."
                // and "cfg.Value" yields the list items followed by this object.
                var singleCustomConfigValueKeys = keys.Where(key => key.StartsWith(bindingContext.ModelName + ".", StringComparison.InvariantCultureIgnoreCase));

                if (singleCustomConfigValueKeys.Any())
                {
                    var propertyValue = new CustomConfigObject();

                    ModelBindingContext subContext = new ModelBindingContext
                    {
                        ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(() => null, typeof(CustomConfigObject)),
                        ModelName = bindingContext.ModelName,
                        ModelState = bindingContext.ModelState,
                        PropertyFilter = bindingContext.PropertyFilter,
                        ValueProvider = bindingContext.ValueProvider
                    };

                    // read CustomConfigObject
                    propertyValue = Binders.GetBinder(typeof(CustomConfigObject)).BindModel(controllerContext, subContext) as CustomConfigObject;
                    if (propertyValue != null)
                    {
                        elementValue.Add(propertyValue);
                    }
                }

                // Returned even when no key matched, giving an empty collection instead of null.
                return elementValue;
            }

            // None found? return default handling
            if (nextBinder != null)
                return nextBinder.BindModel(controllerContext, bindingContext);
            return base.BindModel(controllerContext, bindingContext);
        }

        #endregion
    }
}
