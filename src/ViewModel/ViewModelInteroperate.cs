namespace TELLAFEN.PhotoView.ViewModel
{
    /// <summary>
    /// ViewModel之间的交互
    /// </summary>
    public class ViewModelInteroperate
    {
        /// <summary>
        /// Holds shared references for view models to reach each other.
        /// </summary>
        public ViewModelInteroperate()
        { }


        /// <summary>
        /// 主窗体
        /// </summary>
        public static MainWindow MainWindow { get; set; }
    }
}
