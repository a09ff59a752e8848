using System.Collections.Generic;
using Newtonsoft.Json;

namespace I2CCMD
{
    /// <summary>
    /// 缓存文件省对象结构
    /// </summary>
    internal class Province
    {
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("a")]
        public int ProvinceId { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("b")]
        public string ProvinceName { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("c")]
        public string ProvinceSName { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("d")]
        public Dictionary<int, City> Cities { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("e")]
        public string Py { get; set; }
    }

    /// <summary>
    /// 缓存文件城市对象结构
    /// </summary>
    public class City
    {
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("a")]
        public int CityId { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("b")]
        public string CityName { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("c")]
        public District[] Districts { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("d")]
        public string Py { get; set; }
    }

    /// <summary>
    /// 缓存文件区域对象结构
    /// </summary>
    public class District
    {
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("a")]
        public int DistrictId { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("b")]
        public string DistrictName { get; set; }
        /// <summary>
        /// 缓存文件序列化值
        /// </summary>
        [JsonProperty("c")]
        public int CityId { get; set; }
    }
}
