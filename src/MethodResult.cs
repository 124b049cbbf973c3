namespace Galrarix.Api
{
    /// <summary>  
    /// 各方法 返回类型
    /// </summary>  
    public class MethodResult<T>
    {
        /// <summary>  
        /// State 0失败 1成功
        /// </summary>  
        public int State { get; set; }

        /// <summary>  
        /// 返回数据
        /// </summary>  
        public T Data { get; set; }

        /// <summary>  
        /// 失败报错消息
        /// </summary>  
        public string ErrorMessage { get; set; }
    }
}
