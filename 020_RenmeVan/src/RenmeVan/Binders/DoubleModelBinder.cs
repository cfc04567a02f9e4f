using System;
using System.Globalization;
using System.Web.Mvc;

namespace RenmeVan.Binders
{
    /// <summary>
    /// Model binder that parses double values with the invariant culture, so "1.5" binds as one and
    /// a half whatever the server culture is.
    /// </summary>
    public class DoubleModelBinder : DefaultModelBinder
    {
        private IModelBinder nextBinder = null;

        public DoubleModelBinder()
            : this(null)
        { }

        public DoubleModelBinder(IModelBinder nextBinder)
        {
            this.nextBinder = nextBinder;
        }

        #region IModelBinder implementation

        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // check if a double is specified
            Type modelType = bindingContext.ModelType;
            if (modelType == typeof(double))
            {
                // When no value was posted for this name, GetValue returns null and nothing is
                // bound, as in the default binder; a property left without a value then gets the
                // required error of MVC. A FormatException here would make MVC read
                // ModelState.Value, which is null.
                ValueProviderResult value = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);
                if (value == null)
                    return null;
                ModelState modelState = new ModelState { Value = value };
                Object actualValue = null;
                try
                {
                    actualValue = Convert.ToDouble(value.AttemptedValue, CultureInfo.InvariantCulture);
                }
                catch (FormatException e)
                {
                    modelState.Errors.Add(e);
                }

                // ModelState.Add throws if the key already exists, so each model name must reach
                // this binder once per binding pass.
                bindingContext.ModelState.Add(bindingContext.ModelName, modelState);
                // Stays null when parsing failed.
                return actualValue;
            }

            // None found? return default handling
            if (nextBinder != null)
                return nextBinder.BindModel(controllerContext, bindingContext);
            return base.BindModel(controllerContext, bindingContext);
        }

        #endregion
    }
}
