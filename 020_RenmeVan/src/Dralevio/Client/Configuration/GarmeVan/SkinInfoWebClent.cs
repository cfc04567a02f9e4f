/*
 * WCF client for the skin gallery service that returns the online skins of one type, prepared for
 * display.
 */
using Dralevio.Client.Configuration.GarmeVan;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Configuration;

namespace Dralevio.Client.Configuration.GarmeVan
{
    class SkinInfoWebClent : ClientBase<ISkinInfo>, ISkinInfo
    {
        public const string RootUrl = "http://www.skins.example";

        #region ctor

        public static EndpointAddress GetEndPointAddress()
        {
            // The SkinInfoServiceUrl app setting takes priority; when it is absent or empty, the
            // ServiceUrl constant is used.
            var url = ConfigurationManager.AppSettings["SkinInfoServiceUrl"];
            
            if (string.IsNullOrEmpty(url))
                url = SkinInfoServiceConsts.ServiceUrl;
            
            return new EndpointAddress(url);
        }

        public SkinInfoWebClent()
            : base(new BasicHttpBinding(), GetEndPointAddress())
        {

        }

        public SkinInfoWebClent(Binding binding, EndpointAddress address)
            : base(binding, address)
        {
        }

        #endregion

        public OnlineSkinInfo[] GetSkins(SkinInfoType type)
        {
            var skins = Channel.GetSkins(type);
            
            // Each item gets the requested type, because Type is not part of the serialized data,
            // and a ~ in PreviewUrl is replaced by RootUrl, so ~/a.png becomes RootUrl followed by
            // /a.png.
            Array.ForEach(skins, skinInfo =>
                                     {
                                         skinInfo.SetType(type);
                                         skinInfo.PreviewUrl = skinInfo.PreviewUrl.Replace("~", RootUrl);
                                     });
            
            return skins;
        }
    }
}
