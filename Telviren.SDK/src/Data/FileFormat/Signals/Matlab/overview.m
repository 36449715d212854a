% Overview of the streams that the frame builder exported ("matlab" in build.txt).
% Each <stream>.dat holds one line per index entry: the grabber stamp in milliseconds
% since midnight, a tab, and the entry's NMEA time (0 when it has none). Lines
% starting with '#' are comments. Run this script in the folder that holds them.
files = dir('*.dat');
names = {};
figure;
for k = 1:numel(files)
    [~, name] = fileparts(files(k).name);
    fid = fopen(files(k).name);
    c = textscan(fid, '%f %f', 'CommentStyle', '#');
    fclose(fid);
    grabber = c{1};
    nmea = c{2};
    subplot(2, 1, 1); hold on;
    plot(diff(grabber));
    subplot(2, 1, 2); hold on;
    plot(grabber(nmea ~= 0), nmea(nmea ~= 0), '.');
    names{end + 1} = name;
end
subplot(2, 1, 1);
title('Time between the entries of each stream (ms)');
legend(names); hold off;
subplot(2, 1, 2);
title('NMEA time against grabber stamp');
xlabel('grabber stamp (ms since midnight)');
legend(names); hold off;
