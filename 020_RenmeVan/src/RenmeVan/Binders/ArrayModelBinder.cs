/*
 * Model binder for array-typed models: it hands them to the default binding with metadata that
 * reports no existing model, while every other type goes to the optional next binder, or to the
 * default binding when no next binder was given.
 */
using System;
using System.Web.Mvc;

namespace RenmeVan.Binders
{
    public class ArrayModelBinder : DefaultModelBinder
    {
        /// <summary>
        /// Null when built with the parameterless constructor, which makes non-array types fall
        /// through to the base binder.
        /// </summary>
        private IModelBinder nextBinder = null;

        public ArrayModelBinder()
            : this(null)
        { }

        public ArrayModelBinder(IModelBinder nextBinder)
        {
            this.nextBinder = nextBinder;
        }

        #region IModelBinder implementation

        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // check if the model is an array
            Type modelType = bindingContext.ModelType;
            if (modelType.IsArray)
            {
                // prevent MVC from creating an empty array
                ModelMetadata metadata = bindingContext.ModelMetadata;
                // Container type, model type and property name are copied over; only the model
                // accessor changes, and it returns null.
                bindingContext.ModelMetadata = new ModelMetadata(ModelMetadataProviders.Current, metadata.ContainerType, () => null, metadata.ModelType, metadata.PropertyName);
                // read the value
                return base.BindModel(controllerContext, bindingContext);
            }

            // None found? return default handling
            if (nextBinder != null)
                return nextBinder.BindModel(controllerContext, bindingContext);
            return base.BindModel(controllerContext, bindingContext);
        }

        #endregion
    }
}
