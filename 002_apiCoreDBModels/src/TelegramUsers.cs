/*
 * Row shape for a Telegram user record: the Telegram id, name and type as strings, keyed by
 * userId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class TelegramUsers
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long userId { get; set; }
        [DbColumn]
        public string telegramId { get; set; }
        [DbColumn]
        public string telegramName { get; set; }
        [DbColumn]
        public string telegramType { get; set; }
    }
}
