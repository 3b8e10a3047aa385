/*
 * Checks the Message envelope and record checksums: a new Message starts in NetError with no
 * payload, SetData and GetData keep one payload looked up by type, and UpdateChecksum derives
 * Checksum from current field values, including a payload changed after SetData.
 */
using NetSystem;
using Xunit;

// The network envelope and the checksum every posted record carries.
public class MessageTests
{
    [Fact]
    public void DataRoundTripsByTypeAndStateStartsAsError()
    {
        Message msg = new Message();
        Assert.Equal(Message.EState.NetError, msg.State);
        Assert.Null(msg.GetData<Guild>());

        Guild guild = new Guild { PlayerId = 3, GuildId = 9, GuildType = 1 };
        msg.SetData(guild);
        Assert.Same(guild, msg.GetData<Guild>());
        // Asking for a type other than the stored payload yields that type's default, here 0.
        Assert.Equal(0, msg.GetData<int>());

        msg.SetData<int>(42);
        Assert.Equal(42, msg.GetData<int>());
        msg.errorCode = MNEErrorCode.NoPlayerFound;
        Assert.Equal(MNEErrorCode.NoPlayerFound, msg.ErrorCode);
    }

    [Fact]
    public void UpdateChecksumFollowsTheFields()
    {
        QuestProgress progress = new QuestProgress { PlayerId = 1, QuestId = 2 };
        progress.UpdateChecksum();
        uint first = progress.Checksum;
        Assert.NotEqual(0u, first);
        // A second call with unchanged fields must reproduce the same value.
        progress.UpdateChecksum();
        Assert.Equal(first, progress.Checksum);

        progress.QuestId = 3;
        progress.UpdateChecksum();
        Assert.NotEqual(first, progress.Checksum);

        Message msg = new Message();
        msg.SetData(new Guild { GuildId = 1 });
        msg.UpdateChecksum();
        uint before = msg.Checksum;
        msg.GetData<Guild>().GuildId = 2;
        msg.UpdateChecksum();
        Assert.NotEqual(before, msg.Checksum);
    }
}
