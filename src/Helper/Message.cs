/*
 * Wraps MessageBox in three static helpers for questions, information and errors. Questions and
 * errors send their text and optional detail through Join, and only ShowQuestion hands the user's
 * choice back to the caller.
 */
using System.Windows;

namespace TELLAFEN.PhotoView.Helper
{
    /// <summary>
    /// 消息提示框
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 询问，返回用户选择的是或否
        /// </summary>
        /// <param name="text">问题</param>
        /// <param name="detail">详细信息,可为空</param>
        public static MessageBoxResult ShowQuestion(string text, string detail)
        {
            return MessageBox.Show(Join(text, detail), "询问", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public static void ShowInformation(string text)
        {
            // Takes no detail, so the text reaches the box unchanged.
            MessageBox.Show(text, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        /// <param name="text">错误说明</param>
        /// <param name="detail">详细信息,可为空</param>
        public static void ShowError(string text, string detail)
        {
            MessageBox.Show(Join(text, detail), "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// 详细信息不为空时另起一行附在后面
        /// </summary>
        static string Join(string text, string detail)
        {
            // Null or empty detail leaves the text as it is; otherwise "Cannot open" and "a.jpg"
            // are shown as two lines joined by \n.
            return string.IsNullOrEmpty(detail) ? text : text + "\n" + detail;
        }
    }
}
