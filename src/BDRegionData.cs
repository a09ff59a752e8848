using Newtonsoft.Json;

namespace I2CCMD
{
    //全局缓存文件反序列化对象
    public class BDRegionData
    {
        /// <summary>
        /// 区域编码
        /// </summary>
        [JsonProperty("districtId")]
        public int districtId;
        /// <summary>
        /// 城市名称
        /// </summary>
        [JsonProperty("cityName")]
        public string cityName;
        /// <summary>
        /// 区域名称
        /// </summary>
        [JsonProperty("districtName")]
        public string districtName;
        /// <summary>
        /// 省份名称
        /// </summary>
        [JsonProperty("provinceName")]
        public string provinceName;
        /// <summary>
        /// 城市编码-25
        /// </summary>
        [JsonProperty("cityId")]
        public int cityId;
        /// <summary>
        /// 城市编码-17
        /// </summary>
        [JsonProperty("cityIdLa")]
        public int cityIdLa;
        /// <summary>
        /// 区域编码-37
        /// </summary>
        [JsonProperty("districtIdPg")]
        public int districtIdPg;
        /// <summary>
        /// 省份编码-33
        /// </summary>
        [JsonProperty("provinceIdKa")]
        public int provinceIdKa;
        /// <summary>
        /// 省份编码-25
        /// </summary>
        [JsonProperty("provinceId")]
        public int provinceId;
        /// <summary>
        /// 省份编码-17
        /// </summary>
        [JsonProperty("provinceIdLa")]
        public int provinceIdLa;
        /// <summary>
        /// 城市编码-37
        /// </summary>
        [JsonProperty("cityIdPg")]
        public int cityIdPg;
        /// <summary>
        /// 省份编码
        /// </summary>
        [JsonProperty("provinceIdPg")]
        public int provinceIdPg;
    }
}
